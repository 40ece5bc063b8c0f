namespace A
{
	/// <summary>
	/// Call log entry type. The values follow the Android call log (1 incoming, 2 outgoing,
	/// 3 missed) that the Android part reads; the callers name no other values.
	/// </summary>
	public enum CIP
	{
		CalllogIn = 1,
		CalllogOut = 2,
		CalllogInMissing = 3,
		CalllogOutMissing = 4,
		CalllogInMissing2 = 5
	}
}
