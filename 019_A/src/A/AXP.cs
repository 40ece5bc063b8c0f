namespace A
{
	/// <summary>
	/// Resize style of a transcode profile (JXP.ResizeStyle), stored as its int value. The
	/// callers name AspectRatio only.
	/// </summary>
	public enum AXP
	{
		AspectRatio = 0
	}
}
