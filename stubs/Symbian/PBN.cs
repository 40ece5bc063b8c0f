// Stand-in for the native file-system library of the phone maker's PC connectivity API that
// 025_A's Symbian device manager (A/SymbianDevice.cs) starts and ends, and that its file system
// (ZALRELIN_Device.GON), file stream (EON) and storage service (UPN) call. No file of the project holds its P/Invoke
// declarations and the library is not on these machines, so each call fails as a missing native
// library does. Members: those the files call (a record the files pass by reference is any
// struct here: its layout lives in the library's NT.cs).
using System;

namespace A
{
	public static class PBN
	{
		static int Missing()
		{
			throw new DllNotFoundException("the native file-system library of the Symbian PC connectivity API is not on this machine");
		}

		public static int I() { return Missing(); }
		public static int I(int version, IntPtr reserved) { return Missing(); }
		public static int I(IntPtr reserved) { return Missing(); }
		public static int I(string serialNumber, ref int mode, out IntPtr handle, ref int flags) { handle = IntPtr.Zero; return Missing(); }
		public static int Z(IntPtr handle) { return Missing(); }
		public static int QL(IntPtr handle, string name, string folder) { return Missing(); }
		public static int DL(IntPtr handle, string name, string newName, IntPtr reserved) { return Missing(); }
		public static int Z(IntPtr handle, int operation, string name, string folder, string target) { return Missing(); }
		public static int I(IntPtr handle, int operation, string name, string folder, string target) { return Missing(); }
		public static int WL(IntPtr handle, string name, string folder) { return Missing(); }
		public static int DL(IntPtr handle, string name, int mode, string folder) { return Missing(); }
		public static int I(IntPtr handle, int kind, string name, string folder, ref DBN info, IntPtr reserved) { return Missing(); }
		public static int I(IntPtr handle, int kind, string name, string folder, IntPtr info, IntPtr reserved) { return Missing(); }
		public static int I(ref DBN info) { return Missing(); }
		public static int DL(IntPtr handle, string name, IntPtr info, string folder) { return Missing(); }
		public static int VL(IntPtr info) { return Missing(); }
		public static int I(IntPtr handle, int flags, ref IntPtr iterator, string folder) { return Missing(); }
		public static int Z(IntPtr iterator, IntPtr info) { return Missing(); }
		public static int LL(IntPtr iterator) { return Missing(); }
		public static int PL(IntPtr info) { return Missing(); }
		public static int OL(IntPtr info) { return Missing(); }
		public static int XL(IntPtr stream) { return Missing(); }
		public static int I<T>(IntPtr handle, ref T fileInfo, int flags, Delegate progress, int chunk, string folder) where T : struct { return Missing(); }
		public static int I<T>(IntPtr handle, ref T fileInfo, out IntPtr stream, int flags, string folder) where T : struct { stream = IntPtr.Zero; return Missing(); }
		public static int DL(IntPtr handle) { return Missing(); }
		public static int I(IntPtr handle, string drive, out long first, out long second, out long third) { first = second = third = 0; return Missing(); }
	}
}
