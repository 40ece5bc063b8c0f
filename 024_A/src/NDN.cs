/*
 * Subclass of XDN that passes both constructors through; the FileInfo overload also assigns mFile.
 */
using System;
using System.IO;

namespace A
{
	[Obsolete("Please use FileProvider instead.")]
	public class NDN : XDN
	{
		public NDN(FileInfo file)
			: base(file)
		{
			mFile = file;
		}

		public NDN(string path)
			: base(path)
		{
		}
	}
}
