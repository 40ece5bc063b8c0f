namespace A
{
	/// <summary>
	/// The length of a byte buffer (HQI).
	/// </summary>
	internal static class FBI
	{
		internal static long I(byte[] bytes)
		{
			return bytes.LongLength;
		}
	}
}
