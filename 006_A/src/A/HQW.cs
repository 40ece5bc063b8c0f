namespace A
{
	internal sealed class HQW
	{
		internal static bool I(string I, string Z)
		{
			return I != Z;
		}
	}
}
