namespace A
{
	/// <summary>
	/// Options of a call log sync service (YIP.TW). The callers name None and HC; the value of HC
	/// is not known from them.
	/// </summary>
	public enum EIP
	{
		None = 0,
		HC = 1
	}
}
