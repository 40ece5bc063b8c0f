namespace A
{
	/// <summary>
	/// The number of call-log records ODI walks through.
	/// </summary>
	internal static class CQI
	{
		internal static int I(ZALRELIN.Device.WinPhone.Serialization.CalllogRecord[] records)
		{
			return records.Length;
		}
	}
}
