using System;
using System.Runtime.InteropServices.ComTypes;
using A;
using Xunit;
using ZALRELIN_Device;

namespace Tests
{
	public class SymbianFileEntryTests
	{
		[Fact]
		public void File_list_entries_take_name_size_time_and_attributes_from_the_native_records()
		{
			DateTime created = new DateTime(2023, 3, 4, 5, 6, 7, DateTimeKind.Local);
			long time = created.ToFileTime();
			FILETIME stamp = new FILETIME { dwHighDateTime = (int)(time >> 32), dwLowDateTime = unchecked((int)time) };
			TON file = new TON(new NativeFileInfo { Name = "song.mp3", Value = 0x300, Length = 4096, Time = stamp }, @"C:\Music\song.mp3");
			Assert.Equal("song.mp3", file.I);
			Assert.Equal(4096, file.DL);
			Assert.Equal(created, file.QL);
			Assert.Equal(GMP.HIDDEN | GMP.RDONLY, file.LL);
			Assert.False(file.BL);
			// A folder record: a folder of size 0, on the memory card as its lister says.
			TON folder = new TON(new NativeFileEntry { Name = "Music", Value = 0x400, Time = stamp }, @"E:\Music", true);
			Assert.True(folder.BL);
			Assert.True(folder.OL);
			Assert.Equal(GMP.SYSTEM, folder.LL);
		}
	}
}
