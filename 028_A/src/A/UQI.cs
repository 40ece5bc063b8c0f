namespace A
{
	/// <summary>
	/// A JSON value read as an array (SDI).
	/// </summary>
	internal static class UQI
	{
		internal static Newtonsoft.Json.Linq.JArray I(Newtonsoft.Json.Linq.JToken value)
		{
			return (Newtonsoft.Json.Linq.JArray)value;
		}
	}
}
