using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using A;
using Xunit;
using ZALRELIN.Device.WinPhone.Serialization;

namespace Tests
{
	public class IpdRecordTests
	{
		// An .ipd file with a call-log and a contacts database and one record in each: the records
		// are read one after the other from where the database names end, as GNW reads them, and
		// the contact becomes the device's contact (KXW) as FXW makes it.
		[Fact]
		public void An_ipd_with_two_records_reads_a_call_and_a_contact()
		{
			MemoryStream ipd = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(ipd);
			writer.Write(Encoding.ASCII.GetBytes("Inter@ctive Pager Backup/Restore File\n"));
			writer.Write((byte)2);
			writer.Write(new byte[] { 0, 2, 0 });
			foreach (string name in new[] { "Phone Call Logs", "Address Book" })
			{
				writer.Write((short)(name.Length + 1));
				writer.Write(Encoding.ASCII.GetBytes(name + "\0"));
			}
			int recordsStart = (int)ipd.Length;
			WriteRecord(writer, 0, 7, Field(12, "555-0101\0"), Field(3, BitConverter.GetBytes(42)));
			WriteRecord(writer, 1, 9, Field(32, "Ann\0Smith\0"), Field(8, "555-0199\0"), Field(59, "Friends\0"));
			byte[] data = ipd.ToArray();

			ONW<CalllogRecord> calls = new ONW<CalllogRecord>("Phone Call Logs");
			int next = calls.QL(data, recordsStart);
			XNW<NNW> contacts = new XNW<NNW>("Address Book");
			Assert.Equal(data.Length, contacts.QL(data, next));

			Assert.Equal("555-0101", calls.BL.Number);
			Assert.Equal(42.0, calls.BL.Duration);
			Assert.Equal(7, calls.BL.Id);
			List<string> categories = new List<string>();
			foreach (ContactGroupRecord group in contacts.BL.I)
				categories.Add(group.Name);
			Assert.Equal(new[] { "Friends" }, categories.ToArray());

			RRP contact = new KXW(new CPW(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ipd")).BW, contacts.BL.I);
			Assert.Equal("Ann", contact.AV);
			Assert.Equal("Smith", contact.HV);
			Assert.Equal(9, contact.NL);
			List<string> numbers = new List<string>();
			foreach (VMP number in (IEnumerable<VMP>)contact.OO)
				numbers.Add(number.KO);
			Assert.Equal(new[] { "555-0199" }, numbers.ToArray());
		}

		private static byte[] Field(byte type, string text)
		{
			return Field(type, Encoding.UTF8.GetBytes(text));
		}

		private static byte[] Field(byte type, byte[] value)
		{
			byte[] field = new byte[3 + value.Length];
			BitConverter.GetBytes((ushort)value.Length).CopyTo(field, 0);
			field[2] = type;
			value.CopyTo(field, 3);
			return field;
		}

		// Database id, length, then version, handle, unique id and the fields.
		private static void WriteRecord(BinaryWriter writer, short database, int uniqueId, params byte[][] fields)
		{
			int length = 7;
			foreach (byte[] field in fields)
				length += field.Length;
			writer.Write(database);
			writer.Write(length);
			writer.Write((byte)0);
			writer.Write((short)0);
			writer.Write(uniqueId);
			foreach (byte[] field in fields)
				writer.Write(field);
		}
	}
}
