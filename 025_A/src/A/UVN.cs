namespace A
{
	/// <summary>
	/// Told of each write to the phone's store (LON.Written): what was done, and the item's id as the
	/// store gave it back.
	/// </summary>
	internal delegate void UVN(DON status, OQN info);
}
