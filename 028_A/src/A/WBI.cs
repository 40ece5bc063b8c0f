namespace A
{
	/// <summary>
	/// A contact's full name from its given and family names (SDI).
	/// </summary>
	internal static class WBI
	{
		internal static string I(string givenName, string familyName)
		{
			return string.Concat(givenName, familyName);
		}
	}
}
