using System;
using System.Runtime.InteropServices;

namespace A
{
	// Small helpers of the media wrapper that its files call and no file holds (the decompiler's
	// casts, compares, allocations and null holders), and RIR, its call to COM object creation.

	internal sealed class OYR
	{
		internal static byte[] I(int length)
		{
			return new byte[length];
		}
	}

	internal sealed class XYR
	{
		internal static nuint I(byte[] bytes)
		{
			return (nuint)bytes.Length;
		}
	}

	internal sealed class PYR
	{
		internal static long I(IntPtr pointer)
		{
			return pointer.ToInt64();
		}
	}

	internal sealed class SYR
	{
		internal static IntPtr I(long value)
		{
			return new IntPtr(value);
		}
	}

	internal sealed class BYR
	{
		internal static bool I(IntPtr first, IntPtr second)
		{
			return first != second;
		}
	}

	internal sealed class QYR
	{
		internal static bool I(IntPtr first, IntPtr second)
		{
			return first == second;
		}
	}

	internal sealed class RYR
	{
		internal static void I(ref IZR header)
		{
			header = default(IZR);
		}
	}

	internal sealed class JYR
	{
		internal static ZMR I(object value)
		{
			return value as ZMR;
		}
	}

	internal sealed class WYR
	{
		internal static NRR I(object value)
		{
			return (NRR)value;
		}
	}

	internal sealed class TER
	{
		internal static EIR I(object value)
		{
			return value as EIR;
		}
	}

	internal sealed class WER
	{
		internal static HIR I(object value)
		{
			return value as HIR;
		}
	}

	internal sealed class QER
	{
		internal static void I(ref RTR value)
		{
			value = default(RTR);
		}
	}

	internal sealed class FYR
	{
		internal static void I(ref NHR value)
		{
			value = default(NHR);
		}
	}

	internal sealed class CYR
	{
		internal static void I(ref MHR value)
		{
			value = default(MHR);
		}
	}

	internal sealed class DER
	{
		internal static ONR I;
	}

	internal sealed class FFR
	{
		internal static byte[] I;
	}

	/// <summary>Creates a COM object (ole32 CoCreateInstance); 0 on success, else the HRESULT.</summary>
	internal static class RIR
	{
		[DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, PreserveSig = true)]
		private static extern int CreateObject([In] ref Guid classId, [MarshalAs(UnmanagedType.IUnknown)] object outer, int context, [In] ref Guid interfaceId, [MarshalAs(UnmanagedType.IUnknown)] out object instance);

		[DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, PreserveSig = true)]
		private static extern int CreatePointer([In] ref Guid classId, [MarshalAs(UnmanagedType.IUnknown)] object outer, int context, [In] ref Guid interfaceId, out IntPtr instance);

		internal static int I(Guid classId, object outer, int context, Guid interfaceId, out object instance)
		{
			return CreateObject(ref classId, outer, context, ref interfaceId, out instance);
		}

		internal static int I(Guid classId, object outer, int context, Guid interfaceId, out IntPtr instance)
		{
			return CreatePointer(ref classId, outer, context, ref interfaceId, out instance);
		}
	}
}
