using System;

namespace A
{
	/// <summary>
	/// Raised when no listed phone could be selected (SymbianDeviceManager.SelectDevice); unlike
	/// XON it reaches the caller.
	/// </summary>
	internal class AON : Exception
	{
		public AON(string message) : base(message)
		{
		}
	}
}
