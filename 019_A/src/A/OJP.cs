using System.Collections;
using Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal;

namespace A
{
	/// <summary>
	/// Progress of a paged query (VJP): the readable PageEventArgs under the name its callers use.
	/// </summary>
	public class OJP : PageEventArgs
	{
		public OJP(int pageIndex, int pageCount, int startIndex, int count, ICollection items)
			: base(pageIndex, pageCount, startIndex, count, items)
		{
		}
	}
}
