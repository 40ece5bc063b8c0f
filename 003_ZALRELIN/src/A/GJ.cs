namespace A
{
	/// <summary>String equality as the hub's files call it (GJ.I(a, b), the == of two strings).</summary>
	internal static class GJ
	{
		internal static bool I(string left, string right)
		{
			return left == right;
		}
	}
}
