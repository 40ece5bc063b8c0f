// Stand-in for the phone maker's native device-management library that 025_A's Symbian device
// manager (A.SymbianDeviceManager, A/SymbianDevice.cs) and device model (DevicesUtilities.RWN)
// call. No file of the project holds its P/Invoke declarations and the library is not on these
// machines, so each call fails as a missing native library does. Members: those the files call.
using System;

namespace A
{
	public static class NQN
	{
		static int Missing()
		{
			throw new DllNotFoundException("the native device-management library of the Symbian PC connectivity API is not on this machine");
		}

		public static int Z() { return Missing(); }
		public static int Z(IntPtr handle, int flags) { return Missing(); }
		public static int Z(IntPtr handle, string serialNumber, string name) { return Missing(); }
		public static int I(int version, int reserved) { return Missing(); }
		public static int I(int terminateCode) { return Missing(); }
		public static int I(ref IntPtr handle) { return Missing(); }
		public static int I(IntPtr handle) { return Missing(); }
		public static int I(IntPtr handle, int flags, Delegate notification) { return Missing(); }
		public static int I(IntPtr handle, out int count) { count = 0; return Missing(); }
		public static int I(IntPtr handle, ref int count, IntPtr devices) { return Missing(); }
		public static int I(int count, IntPtr devices) { return Missing(); }
		public static int I(IntPtr handle, string serialNumber, out MQN device) { device = default(MQN); return Missing(); }
		public static int I(IntPtr handle, string serialNumber, int kind, out JQN info) { info = default(JQN); return Missing(); }
	}
}
