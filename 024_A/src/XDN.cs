/*
 * File type built on GCX, plus BW factories that wrap a stream as a KDN. When VWN.I finds a
 * FileStream a TDN is used, otherwise an ADN carrying the name. The name-only overload does not
 * own the stream.
 */
using System.IO;

namespace A
{
	public class XDN : GCX
	{
		public XDN(FileInfo file)
			: base(file)
		{
			mFile = file;
		}

		public XDN(string path)
			: base(path)
		{
		}

		public static KDN BW(Stream stream, string name)
		{
			return XDN.BW(stream, false, name);
		}

		public static KDN BW(Stream stream, bool ownsStream)
		{
			return XDN.BW(stream, ownsStream, string.Empty);
		}

		public static KDN BW(Stream stream, bool ownsStream, string name)
		{
			FileStream fileStream = VWN.I(stream);
			if (fileStream != null)
			{
				return new TDN(fileStream, ownsStream);
			}
			return new ADN(stream, ownsStream, name);
		}

		public static TUX BW(string path)
		{
			return new XDN(path);
		}
	}
}
