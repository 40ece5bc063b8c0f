namespace A
{
	/// <summary>
	/// Where a storage count comes from. The callers name Device and Available only; the values
	/// are not known from them.
	/// </summary>
	public enum ATP
	{
		Device = 0,
		Available = 1
	}
}
