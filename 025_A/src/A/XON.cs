using System;

namespace A
{
	/// <summary>
	/// A failed call of the native connectivity API, carrying the negative result code it returned
	/// (see ConnectivityResultCodes) as its HResult.
	/// </summary>
	internal class XON : Exception
	{
		public XON(int result)
		{
			HResult = result;
		}
	}
}
