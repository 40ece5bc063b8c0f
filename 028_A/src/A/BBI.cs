namespace A
{
	/// <summary>
	/// SDI's test of a record type's name against the one it reads.
	/// </summary>
	internal static class BBI
	{
		internal static bool I(string name, string expected)
		{
			return string.Equals(name, expected);
		}
	}
}
