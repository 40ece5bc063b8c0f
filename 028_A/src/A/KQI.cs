namespace A
{
	/// <summary>
	/// What the call-log search (ODI.UQ) gives when no entry has the id: none.
	/// </summary>
	internal static class KQI
	{
		internal static FIP I
		{
			get { return null; }
		}
	}
}
