using System;
using System.Runtime.InteropServices;
using A;
using Xunit;

namespace Tests
{
	public class SymbianNativeDataTests
	{
		[Fact]
		public void Item_time_goes_to_the_native_record_as_UTC_and_comes_back_local()
		{
			DateTime local = new DateTime(2024, 7, 15, 13, 45, 30, 250, DateTimeKind.Local);
			TWN record = new TWN();
			NativeDataHelper.ToSystemTime(local, ref record);
			DateTime utc = local.ToUniversalTime();
			Assert.Equal(utc.Year, record.o);
			Assert.Equal(utc.Hour, record.DL);
			Assert.Equal((int)TimeZone.CurrentTimeZone.GetUtcOffset(local).TotalMinutes, record.q + record.r);
			// Back to local time, without the milliseconds.
			Assert.Equal(local.AddMilliseconds(-250), NativeDataHelper.ToDateTime(record));
			// A record with no fields set is no time at all.
			Assert.Equal(default(DateTime), NativeDataHelper.ToDateTime(new TWN { I = 28 }));
		}

		[Fact]
		public void Name_fields_are_packed_from_the_first_slot_and_freed_with_the_item()
		{
			IntPtr names = NativeDataHelper.CreateNameParameterArray(null, "Smith", 2);
			YWN first = (YWN)Marshal.PtrToStructure(names, typeof(YWN));
			YWN second = (YWN)Marshal.PtrToStructure(names + Marshal.SizeOf(typeof(YWN)), typeof(YWN));
			// A lone second name lands in slot 0, told apart by its tag.
			Assert.Equal(769, first.LL);
			Assert.Equal("Smith", NativeDataHelper.GetString(first));
			Assert.Equal(IntPtr.Zero, second.w);
			EWN item = new EWN { y = names, x = 2 };
			NativeDataHelper.FreeParameters(ref item);
		}
	}
}
