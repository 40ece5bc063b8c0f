using System;

namespace A
{
	/// <summary>
	/// The kind of role data WmRapiConnection loads after the sync.
	/// Written to fail plainly: its value is in no file.
	/// </summary>
	internal static class GVI
	{
		internal static string I {
			get { throw new NotSupportedException ("GVI: the kind of role data is in no file."); }
		}
	}
}
