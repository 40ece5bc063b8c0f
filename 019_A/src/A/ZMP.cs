using System;

namespace A
{
	/// <summary>
	/// A file or folder entry of a device file system, as TMP lists them: name, full path,
	/// length, attributes, times, folder and read-only flags (IFileEntry holds the same under
	/// readable names).
	/// </summary>
	public interface ZMP
	{
		string I { get; }
		string Z { get; }
		long DL { get; }
		GMP LL { get; }
		DateTime WL { get; }
		DateTime QL { get; }
		bool BL { get; }
		string VL { get; }
		bool OL { get; }
	}
}
