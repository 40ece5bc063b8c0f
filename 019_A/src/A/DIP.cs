namespace A
{
	/// <summary>
	/// Install location of an application: the callers use 0 (default), 1 (phone memory) and
	/// 2 (external storage).
	/// </summary>
	public enum DIP
	{
		I = 0,
		Z = 1,
		DL = 2
	}
}
