// Native record layouts of the phone maker's PC connectivity API (P/Invoke structures) that
// 025_A's files pass to the native libraries and read back, and that no file of the project
// declares. Fields: those the files use, under the names they use; the libraries are not on these
// machines, so no layout is checked against them here.
using System;
using System.Runtime.InteropServices;

namespace A
{
	/// <summary>A phone as the device-management library lists it.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct MQN
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string I;
		[MarshalAs(UnmanagedType.LPWStr)] public string Z;
		[MarshalAs(UnmanagedType.LPWStr)] public string LL;
		public int cs;
		public IntPtr ct;
	}

	/// <summary>One connection of a listed phone.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct RQN
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string cr;
	}

	/// <summary>A phone's platform description.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct JQN
	{
		public int Z;
		[MarshalAs(UnmanagedType.LPWStr)] public string cu;
		[MarshalAs(UnmanagedType.LPWStr)] public string cv;
		[MarshalAs(UnmanagedType.LPWStr)] public string DL;
	}

	/// <summary>A time as the native API carries it: sized, field by field, with UTC offset and daylight bias in minutes.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct TWN
	{
		public int I;
		public ushort o;
		public byte p;
		public byte Z;
		public byte DL;
		public byte LL;
		public byte WL;
		public int q;
		public int r;
	}

	/// <summary>One field of an item: size, type, tag and a pointer to its value.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct YWN
	{
		public int I;
		public int DL;
		public int LL;
		public IntPtr w;
	}

	/// <summary>An item as four field arrays, each with its count.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct EWN
	{
		public uint x;
		public IntPtr y;
		public uint DL;
		public IntPtr aa;
		public uint LL;
		public IntPtr ab;
		public uint Z;
		public IntPtr z;
	}

	/// <summary>A sized, typed pointer to a string.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct HWN
	{
		public int I;
		public int Z;
		public IntPtr s;
	}

	[StructLayout(LayoutKind.Sequential)] public struct GWN { }
	[StructLayout(LayoutKind.Sequential)] public struct ZWN { }
	[StructLayout(LayoutKind.Sequential)] public struct OQN { }
	[StructLayout(LayoutKind.Sequential)] public struct CWN { }
	[StructLayout(LayoutKind.Sequential)] public struct UWN { }
	[StructLayout(LayoutKind.Sequential)] public struct FWN { }
	[StructLayout(LayoutKind.Sequential)] public struct VQN { }
	[StructLayout(LayoutKind.Sequential)] public struct PQN { }
}

namespace A
{
	/// <summary>A folder as the file-system library lists it: name, attributes, time, and whether it is on the memory card.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct UQN
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string dk;
		public int dl;
		public System.Runtime.InteropServices.ComTypes.FILETIME dm;
		public int ds;
	}
}

namespace A
{
	/// <summary>A volume or folder query's answer: its size, and DL above zero for the memory card.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DBN
	{
		public int I;
		public int DL;
	}
}
