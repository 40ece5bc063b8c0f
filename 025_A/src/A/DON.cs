namespace A
{
	/// <summary>
	/// What a write to the phone's store did (LON.Written): the item was added (I), changed (DL) or
	/// deleted (WL).
	/// </summary>
	internal enum DON
	{
		I,
		DL,
		WL
	}
}
