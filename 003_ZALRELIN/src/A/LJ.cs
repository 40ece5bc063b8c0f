namespace A
{
	/// <summary>Which helper app a ConnectorProfile describes: the main app (Z), the connector app (DL) or a custom package (LL).</summary>
	internal enum LJ
	{
		Z,
		DL,
		LL
	}
}
