namespace A
{
	/// <summary>
	/// The state object that the callers hand to a sync they start for themselves: none.
	/// </summary>
	internal static class YQI
	{
		internal static readonly object I = null;
	}
}
