namespace A
{
	/// <summary>A new byte buffer of the given size (the hub's file copy, UJ.I(bufferSize)).</summary>
	internal static class UJ
	{
		internal static byte[] I(int size)
		{
			return new byte[size];
		}
	}
}
