namespace A
{
	/// <summary>
	/// Interpolation of a transcode profile (JXP.Interpolation), read back from its int value;
	/// no caller names a member.
	/// </summary>
	public enum ZXP
	{
	}
}
