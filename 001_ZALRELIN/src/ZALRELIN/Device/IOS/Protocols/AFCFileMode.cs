namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// Positional: None = 0 through RAppend = 6.
	/// </summary>
	public enum AFCFileMode
	{
		None,
		ReadOnly,
		ReadWrite,
		WriteNew,
		Truncate,
		Append,
		RAppend,
	}
}
