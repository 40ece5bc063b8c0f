// P/Invoke declarations of the OpenSSL 1.0 crypto library (libeay32, the version RAB.Expected
// names: 1.0.2a), which 001's obfuscated copy calls through IAB and which no file of the project
// holds. Written from its callers (A/KAB.cs the object name lists, A/LAB.cs and A/MAB.cs the
// error queue, A/RAB.cs the library version); members: those the compiled files call. The
// library is not shipped here: on a machine without it each call fails as a missing native
// library does.
using System;
using System.Runtime.InteropServices;

namespace A
{
	public static class IAB
	{
		private const string Crypto = "libeay32";

		/// <summary>An OBJ_NAME_do_all callback: the name record and the state given with it.</summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void VZ(IntPtr name, IntPtr state);

		/// <summary>OBJ_NAME_do_all: every object name of a type.</summary>
		[DllImport(Crypto, EntryPoint = "OBJ_NAME_do_all", CallingConvention = CallingConvention.Cdecl)]
		public static extern void I(int type, VZ callback, IntPtr state);

		/// <summary>OBJ_NAME_do_all_sorted: every object name of a type, in order.</summary>
		[DllImport(Crypto, EntryPoint = "OBJ_NAME_do_all_sorted", CallingConvention = CallingConvention.Cdecl)]
		public static extern void Z(int type, VZ callback, IntPtr state);

		/// <summary>ERR_get_error: the oldest code of the thread's error queue, taken off it; 0 when empty.</summary>
		[DllImport(Crypto, EntryPoint = "ERR_get_error", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint zj();

		/// <summary>ERR_reason_error_string: what an error code says went wrong.</summary>
		[DllImport(Crypto, EntryPoint = "ERR_reason_error_string", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr EB(uint code);

		/// <summary>ERR_lib_error_string: the library an error code comes from.</summary>
		[DllImport(Crypto, EntryPoint = "ERR_lib_error_string", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr GB(uint code);

		/// <summary>ERR_func_error_string: the function an error code comes from.</summary>
		[DllImport(Crypto, EntryPoint = "ERR_func_error_string", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FB(uint code);

		/// <summary>ERR_error_string_n: an error code's whole text, written into buffer.</summary>
		[DllImport(Crypto, EntryPoint = "ERR_error_string_n", CallingConvention = CallingConvention.Cdecl)]
		public static extern void I(uint code, byte[] buffer, int length);

		/// <summary>SSLeay: the library's version number.</summary>
		[DllImport(Crypto, EntryPoint = "SSLeay", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint I();

		/// <summary>SSLeay_version: one of the library's version texts.</summary>
		[DllImport(Crypto, EntryPoint = "SSLeay_version", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr I(int type);

		[DllImport(Crypto, EntryPoint = "CRYPTO_free", CallingConvention = CallingConvention.Cdecl)]
		private static extern void Free(IntPtr pointer);

		/// <summary>The library's text at a pointer; when owned, the text is freed once read.</summary>
		public static string I(IntPtr text, bool owned)
		{
			string value = Marshal.PtrToStringAnsi(text);
			if (owned && text != IntPtr.Zero)
			{
				Free(text);
			}
			return value;
		}

		/// <summary>The library's text at a pointer, which the library keeps.</summary>
		public static string zy(IntPtr text)
		{
			return I(text, false);
		}
	}
}
