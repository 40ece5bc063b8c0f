namespace A
{
	/// <summary>
	/// A JSON value read as an object (SDI).
	/// </summary>
	internal static class DBI
	{
		internal static Newtonsoft.Json.Linq.JObject I(Newtonsoft.Json.Linq.JToken value)
		{
			return (Newtonsoft.Json.Linq.JObject)value;
		}
	}
}
