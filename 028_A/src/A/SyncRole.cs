using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// One role's data (the name SWS in 028; 012's SWS is a device-model catalogue entry): its
	/// entries, each a folder of the phone's files (QWI lists their media, BWI puts new files under
	/// the first).
	/// </summary>
	internal sealed class SyncRole
	{
		private readonly List<XWS> entries = new List<XWS> ();

		public List<XWS> I {
			get { return this.entries; }
		}
	}
}
