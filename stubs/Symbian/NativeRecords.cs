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
		public int Z;
		public int DL;
		public int LL;
		public IntPtr w;
	}

	/// <summary>An item as four field arrays, each with its byte count (the shape of NT.cs's NativeBufferSet).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct EWN
	{
		public int I;
		public byte x;
		public IntPtr y;
		public byte Z;
		public IntPtr z;
		public byte DL;
		public IntPtr aa;
		public byte LL;
		public IntPtr ab;
	}

	/// <summary>A sized, typed pointer to a string.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct HWN
	{
		public int I;
		public int Z;
		public IntPtr s;
	}

	/// <summary>A contact's picture: size, format name, length and a pointer to its bytes (the shape of NT.cs's NativeTextBuffer).</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct GWN
	{
		public int I;
		[MarshalAs(UnmanagedType.LPWStr)] public string u;
		public int Z;
		public IntPtr v;
	}

	/// <summary>A postal address: size and its seven parts.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ZWN
	{
		public int I;
		[MarshalAs(UnmanagedType.LPWStr)] public string t;
		[MarshalAs(UnmanagedType.LPWStr)] public string DL;
		[MarshalAs(UnmanagedType.LPWStr)] public string Z;
		[MarshalAs(UnmanagedType.LPWStr)] public string LL;
		[MarshalAs(UnmanagedType.LPWStr)] public string WL;
		[MarshalAs(UnmanagedType.LPWStr)] public string QL;
		[MarshalAs(UnmanagedType.LPWStr)] public string BL;
	}

	/// <summary>An item's id on the phone: size, folder, id and its raw id bytes (the shape of NT.cs's NativeItemId).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct OQN
	{
		public int I;
		public int Z;
		public int DL;
		public int LL;
		public IntPtr bo;
	}

	[StructLayout(LayoutKind.Sequential)] public struct CWN { }

	/// <summary>A message with a payload: size, status code, payload length and bytes, the count and array of its names, its time (the shape of NT.cs's NativeTimedBuffer).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct UWN
	{
		public int I;
		public int Z;
		public int DL;
		public IntPtr au;
		public byte aq;
		public IntPtr ar;
		public TWN at;
	}

	/// <summary>A message with a text: size, status code, the count and array of its names, its time, the text's length in bytes and the text (the shape of NT.cs's NativeTimedEntry).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FWN
	{
		public int I;
		public int Z;
		public byte am;
		public IntPtr an;
		public TWN ao;
		public int DL;
		public IntPtr al;
	}

	/// <summary>A folder of the data store: size, id, name, and the count and array of its subfolders.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct VQN
	{
		public int I;
		public int Z;
		[MarshalAs(UnmanagedType.LPWStr)] public string DL;
		public int LL;
		public IntPtr WL;
	}

	/// <summary>A list of item ids: size, count and the array of OQN (the shape of NT.cs's NativeDataBlock).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct PQN
	{
		public int I;
		public int Z;
		public IntPtr DL;
	}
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
