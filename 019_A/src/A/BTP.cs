namespace A
{
	/// <summary>
	/// One participant of a conversation (FAP.JJ): its number or address (I) and its name (Z),
	/// shown in place of the number when present.
	/// </summary>
	public struct BTP
	{
		public string I;

		public string Z;
	}
}
