namespace A
{
	/// <summary>
	/// A new byte buffer of the given length (HQI).
	/// </summary>
	internal static class DVI
	{
		internal static byte[] I(int length)
		{
			return new byte[length];
		}
	}
}
