using System;
using System.Runtime.InteropServices;

namespace A {
	#region Structs

	/// <summary>
	/// Sequential layout with Unicode strings, so the field order and types here define the native
	/// memory layout and must not be reordered or retyped.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct BCV
	{
		public long I;

		public ulong af;

		public ulong Z;

		public long ag;
		public ulong DL;
		public ulong LL;
		public ulong WL;
		public ulong QL;
		public ulong BL;
		public ulong VL;
		public ulong OL;
		public ulong PL;
		public ulong SL;
		public ulong XL;

		public uint ah;
		public uint ai;
		public uint aj;
		public uint ak;

		public uint al;

		public int am;

		public uint an;

		public uint ao;

		public uint ap;

		public uint aq;

		public uint ar;

		public uint at;

		public uint au;
		public uint NL;
		public uint IL;
		public uint JL;
		public short av;

		public byte aw;
		public byte ax;
		public int ay;

		/// <summary>
		/// Each ByValTStr field is stored inline as a fixed buffer of 512 UTF-16 characters, so
		/// longer strings are truncated when marshalled.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string az;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string ba;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bb;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bc;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bd;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string be;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bf;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bg;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bh;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bi;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bj;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bk;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bl;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
		public string bm;


		/// <summary>
		/// The argument is ignored; this constructor only sets every numeric field to zero and
		/// every string field to empty.
		/// </summary>
		public BCV(int I)
		{
			this.I = 0;
			af = 0;
			Z = 0;

			ag = 0;
			DL = 0;
			LL = 0;
			WL = 0;
			QL = 0;
			BL = 0;
			VL = 0;
			OL = 0;
			PL = 0;
			SL = 0;
			XL = 0;

			ah = 0;
			ai = 0;
			aj = 0;
			ak = 0;

			al = 0;

			am = 0;

			an = 0;

			ao = 0;
			ap = 0;

			aq = 0;
			ar = 0;
			at = 0;

			au = 0;
			NL = 0;
			IL = 0;
			JL = 0;
			av = 0;

			aw = 0;
			ax = 0;
			ay = 0;

			az = string.Empty;
			ba = string.Empty;
			bb = string.Empty;
			bc = string.Empty;
			bd = string.Empty;
			be = string.Empty;
			bf = string.Empty;
			bg = string.Empty;
			bh = string.Empty;
			bi = string.Empty;
			bj = string.Empty;
			bk = string.Empty;
			bl = string.Empty;
			bm = string.Empty;

			az = string.Empty;
		}
	}

	#endregion
}
