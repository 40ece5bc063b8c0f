using System;

namespace A
{
	/// <summary>
	/// A failure while reading a Symbian phone's facts (DevicesUtilities.RWN.SyncCore), carrying
	/// the message of what failed.
	/// </summary>
	internal class MON : Exception
	{
		public MON(string message) : base(message)
		{
		}
	}
}
