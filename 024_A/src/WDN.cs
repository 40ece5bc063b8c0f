/*
 * File utilities that open or convert TUX files through ULN.I, call IL with a guard and a timed
 * retry, start an external process for a file, and place a file into a folder, creating the folder
 * if it is missing.
 */
using System;


namespace A
{
	[YYN]
	public static class WDN
	{
		[YYN]
		public static System.IO.Stream I(TUX file, AKN access, System.IO.FileOptions options)
		{
			return ULN.I(file).GL(access, options);
		}

		[YYN]
		public static KDN I(TUX file)
		{
			return file;
		}

		[YYN]
		public static GDN cr(TUX file)
		{
			return ULN.I(file);
		}

		[YYN]
		public static bool I(GUX file)
		{
			try
			{
				if (file.SL)
				{
					file.IL();
					return true;
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged through JKN.Z and turn into a result of false.
				JKN.Z(string.Format(CDN.I(823), file.Z), ex);
			}
			return false;
		}

		[YYN]
		public static bool I(GUX file, int attempts)
		{
			bool result = false;
			for (int i = 0; i < attempts; i++)
			{
				result = WDN.I(file);
				if (result)
				{
					break;
				}
				// Waits 3000 ms only between attempts; zero attempts return false without calling.
				if (i < attempts - 1)
				{
					System.Threading.Thread.Sleep(3000);
				}
			}
			return result;
		}

		[YYN]
		public static bool Z(GUX file)
		{
			bool result = false;
			if (!file.VL && file.SL && JEN.LL)
			{
				System.Diagnostics.Process process = System.Diagnostics.Process.Start(CDN.I(870), string.Format(CDN.I(895), file.Z));
				result = true;
			}
			return result;
		}

		public static void I(string path, string folderPath, bool overwrite = true)
		{
			XDN sourceFile = new XDN(path);
			if (sourceFile.SL)
			{
				BCX folder = new BCX(folderPath);
				if (!folder.SL)
				{
					folder.ZL();
				}
				// The target keeps the source's XL inside the folder, and overwrite is passed
				// through to YL.
				GUX target = folder.DW(sourceFile.XL);
				sourceFile.YL(target, overwrite);
			}
		}
	}
}
