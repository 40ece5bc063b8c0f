using System;
using System.Runtime.InteropServices;

namespace Utility.ComUtility
{
	/// <summary>Releases a COM object (XJW.I) when there is one.</summary>
	public static class FiUtility
	{
		public static void SafeRelease(object value)
		{
			if (value != null)
			{
				A.XJW.I(value);
			}
		}
	}

	public static class Utils
	{
		/// <summary>Replaces a BSTR with a copy of the text (freeing the old one); null leaves it empty.</summary>
		public static void SetBstr(string value, ref IntPtr bstr)
		{
			if (bstr != IntPtr.Zero)
			{
				Marshal.FreeBSTR(bstr);
				bstr = IntPtr.Zero;
			}
			if (value != null)
			{
				bstr = Marshal.StringToBSTR(value);
			}
		}
	}

	public static class RectUtility
	{
		/// <summary>Makes the rectangle empty (all sides 0).</summary>
		public static void SetEmpty(ref WsMultimedia.WsApiRect rectangle)
		{
			rectangle = default(WsMultimedia.WsApiRect);
		}
	}
}
