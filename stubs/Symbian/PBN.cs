// Stand-in for a native library of the phone maker's PC connectivity API that 025_A's Symbian
// device manager (A/SymbianDevice.cs) starts and ends beside the device-management and data-access
// libraries. No file of the project holds its P/Invoke declarations and the library is not on
// these machines, so each call fails as a missing native library does. Members: those the files
// call.
using System;

namespace A
{
	public static class PBN
	{
		static int Missing()
		{
			throw new DllNotFoundException("a native library of the Symbian PC connectivity API is not on this machine");
		}

		public static int I() { return Missing(); }
		public static int I(int version, IntPtr reserved) { return Missing(); }
		public static int I(IntPtr reserved) { return Missing(); }
	}
}
