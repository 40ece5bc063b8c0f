using System;
using System.Runtime.InteropServices;
using A;
using Xunit;

namespace Tests
{
	public class SymbianMessageRecordTests
	{
		[Fact]
		public void Text_message_is_read_from_its_native_record_and_id()
		{
			IntPtr text = Marshal.StringToCoTaskMemUni("Hello there");
			IntPtr idBytes = Marshal.AllocCoTaskMem(3);
			Marshal.Copy(new byte[] { 7, 8, 9 }, 0, idBytes, 3);
			try
			{
				TWN time = new TWN();
				DateTime sent = new DateTime(2024, 3, 1, 10, 20, 30, DateTimeKind.Local);
				NativeDataHelper.ToSystemTime(sent, ref time);
				// Low nibble 1: the text is read; third nibble 2: the message waits in the outbox.
				FWN record = new FWN { Z = 0x0201, DL = 10, al = text, ao = time };
				OQN id = new OQN { Z = 4, DL = 42, LL = 3, bo = idBytes };

				GPN message = new GPN(record, id);

				// The length is in bytes: 10 bytes are the first five characters.
				Assert.Equal("Hello", message.DJ);
				Assert.Equal(string.Empty, message.CM);
				Assert.Equal(sent, message.WJ);
				Assert.Equal(VTP.Pending, message.QJ);
				Assert.Equal(LTP.SMS, message.LJ);
				Assert.Equal(4, message.BZ);
				Assert.Equal(42, message.IU);
				Assert.Equal(new byte[] { 7, 8, 9 }, ((VON)message).RU);

				// Third nibble 5 marks the message read without touching its folder.
				GPN read = new GPN(new FWN { Z = 0x0500, ao = time }, id);
				Assert.True(read.PJ);
				Assert.Null(read.DJ);
			}
			finally
			{
				Marshal.FreeCoTaskMem(text);
				Marshal.FreeCoTaskMem(idBytes);
			}
		}
	}
}
