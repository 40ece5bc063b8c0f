namespace A
{
	/// <summary>
	/// A JSON value read as text (SDI); a missing value gives null.
	/// </summary>
	internal static class LBI
	{
		internal static string I(Newtonsoft.Json.Linq.JToken value)
		{
			return (string)value;
		}
	}
}
