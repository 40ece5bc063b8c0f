namespace A
{
	/// <summary>
	/// Kind of a message service (ZAP.TW). The callers name Normal and MessageManager; the values
	/// are not known from them.
	/// </summary>
	public enum CAP
	{
		Normal = 0,
		MessageManager = 1
	}
}
