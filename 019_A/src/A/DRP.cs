using System;

namespace A
{
	/// <summary>
	/// Data of a sync state change (YIP.ZB, UIP). The callers read no member of it.
	/// </summary>
	public class DRP : EventArgs
	{
	}
}
