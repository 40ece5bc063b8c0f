using System;

namespace A
{
	/// <summary>
	/// Data of a device notice (GSP.NH, NXP). The callers read no member of it.
	/// </summary>
	public class IXP : EventArgs
	{
	}
}
