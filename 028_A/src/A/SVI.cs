using System;

namespace A
{
	/// <summary>
	/// The media root folder of one entry of the role data (QWI's download).
	/// Written to fail plainly: no file shows how an entry's folder is read.
	/// </summary>
	internal static class SVI
	{
		internal static MBS I (XWS entry)
		{
			throw new NotSupportedException ("SVI: no file shows how an entry's folder is read.");
		}
	}
}
