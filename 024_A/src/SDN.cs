/*
 * Helpers over GDN files: disposal through BWN.I, stream openers that differ only in access and
 * FileOptions, and name lookups that return an empty string when the file is null.
 */
using System;
using System.IO;

namespace A
{
	[YYN]
	public static class SDN
	{
		public const int br = 81920;

		[YYN]
		public static void I(GDN file)
		{
			IDisposable disposable = BWN.I(file);
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		[YYN]
		public static void Z(GDN file)
		{
			SDN.I(file);
		}

		[YYN]
		public static Stream cw(GDN file)
		{
			return file.GL(AKN.RT, FileOptions.RandomAccess);
		}

		[YYN]
		public static Stream cy(GDN file)
		{
			return file.GL(AKN.RT, FileOptions.None);
		}

		[YYN]
		public static Stream DL(GDN file)
		{
			return file.ZL(FileOptions.None);
		}

		[YYN]
		public static string cx(GDN file)
		{
			KUX item = file;
			if (item != null)
			{
				return item.XL;
			}
			return string.Empty;
		}

		[YYN]
		public static string cz(GDN file)
		{
			UUX info = UDN.I(file);
			if (info != null)
			{
				return info.DL;
			}
			KUX item = file;
			if (item != null)
			{
				// Without UUX info, the result of NKN.QL on the name is returned with its leading
				// dots removed.
				return NKN.QL(item.XL).TrimStart('.');
			}
			return string.Empty;
		}
	}
}
