namespace A
{
	internal sealed class AQW
	{
		internal static bool I(string I, string Z)
		{
			// Ordinal string equality. Two nulls compare equal, and a null and an empty string
			// compare unequal.
			return I == Z;
		}
	}
}
