namespace A
{
	using System;

	/// <summary>
	/// The device-model catalogue LPB reads on Windows (by the parent node's id and the node's
	/// serial: maker, model, alias, driver version). It is defined in no part and no file shows
	/// where its entries came from, so a lookup fails plainly instead of guessing.
	/// </summary>
	internal static class IQS
	{
		internal static MQS I(string I, string Z)
		{
			throw new NotSupportedException("device-model catalogue IQS: defined in no part, its data source unknown");
		}
	}
}
