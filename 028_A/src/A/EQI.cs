namespace A
{
	/// <summary>
	/// LDI converts a call-log time only when it is set, that is when it differs from the unset
	/// value.
	/// </summary>
	internal static class EQI
	{
		internal static bool I(System.DateTime value, System.DateTime unset)
		{
			return value != unset;
		}
	}
}
