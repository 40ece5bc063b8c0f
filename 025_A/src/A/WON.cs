namespace A
{
	/// <summary>
	/// A device's connection to its contact store, as a contact (JVN) uses it to write itself:
	/// LL adds the item, DL changes it, WL releases the connection unless BL says it is kept open.
	/// </summary>
	internal interface WON
	{
		bool BL { get; }

		void WL();

		bool LL(VON item);

		bool DL(VON item);
	}
}
