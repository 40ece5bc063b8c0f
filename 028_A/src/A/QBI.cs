namespace A
{
	/// <summary>
	/// A JSON value read as a flag (SDI).
	/// </summary>
	internal static class QBI
	{
		internal static bool I(Newtonsoft.Json.Linq.JToken value)
		{
			return (bool)value;
		}
	}
}
