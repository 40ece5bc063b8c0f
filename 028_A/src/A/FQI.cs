using System;

namespace A
{
	/// <summary>
	/// The call-log records of the phone that ODI lists.
	/// Written to fail plainly: they come from a cache that no file holds.
	/// </summary>
	internal static class FQI
	{
		internal static ZALRELIN.Device.WinPhone.Serialization.CalllogRecord[] I
		{
			get { throw new NotSupportedException ("FQI: the call-log records come from a cache that no file holds."); }
		}
	}
}
