namespace A
{
	/// <summary>Two strings joined, as the hub's files call it (ZJ.I(prefix, text)).</summary>
	internal static class ZJ
	{
		internal static string I(string first, string second)
		{
			return first + second;
		}
	}
}
