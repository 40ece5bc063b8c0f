using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using A;
using Xunit;

namespace Tests
{
	public class SymbianContactRecordTests
	{
		static IntPtr Fields(params YWN[] fields)
		{
			int size = Marshal.SizeOf(typeof(YWN));
			IntPtr buffer = Marshal.AllocCoTaskMem(fields.Length * size);
			for (int index = 0; index < fields.Length; index++)
			{
				Marshal.StructureToPtr(fields[index], buffer + index * size, false);
			}
			return buffer;
		}

		static YWN Field(int itemId, int type, int id, string text)
		{
			YWN field = new YWN();
			JVN.JU(ref field, itemId, type, id, Marshal.StringToCoTaskMemUni(text));
			return field;
		}

		static List<string> Texts(IntPtr buffer, int count)
		{
			List<string> texts = new List<string>();
			for (int index = 0; index < count; index++)
			{
				YWN field = (YWN)Marshal.PtrToStructure(buffer + index * Marshal.SizeOf(typeof(YWN)), typeof(YWN));
				texts.Add(field.LL + ":" + NativeDataHelper.GetString(field));
			}
			return texts;
		}

		[Fact]
		public void Contact_is_read_from_its_native_record_and_built_back_from_what_it_holds()
		{
			EWN record = new EWN
			{
				x = 2, y = Fields(Field(0, 1, 2, "Ada"), Field(0, 1, 4, "Lovelace")),
				Z = 1, z = Fields(Field(7, 2, 32, "+44 20 7946 0000")),
			};
			IntPtr idBytes = Marshal.AllocCoTaskMem(2);
			Marshal.Copy(new byte[] { 1, 2 }, 0, idBytes, 2);
			OQN id = new OQN { DL = 55, Z = 3, LL = 2, bo = idBytes };
			try
			{
				JVN contact = new JVN(new KVN("serial"), record, id);

				Assert.Equal("Ada", contact.AV);
				Assert.Equal("Lovelace", contact.HV);
				Assert.Null(contact.TV);
				Assert.Equal(55, contact.IU);
				Assert.Equal(new byte[] { 1, 2 }, contact.RU);
				VMP number = Assert.Single(contact.OO);
				Assert.Equal("+44 20 7946 0000", number.KO);
				Assert.Equal(7, number.NL);

				// The record written back holds what the contact holds now, each group in its own array.
				contact.AV = "Augusta Ada";
				EWN built = contact.JU();
				Assert.Equal(new[] { "2:Augusta Ada", "4:Lovelace" }, Texts(built.y, built.x));
				Assert.Equal(new[] { "32:+44 20 7946 0000" }, Texts(built.z, built.Z));
				Assert.Equal(0, (int)built.DL);
				NativeDataHelper.FreeParameters(ref built);
			}
			finally
			{
				NativeDataHelper.FreeParameters(ref record);
				Marshal.FreeCoTaskMem(idBytes);
			}
		}
	}
}
