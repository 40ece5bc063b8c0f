namespace A
{
	internal sealed class IQW
	{
		internal static string I(string I, string Z)
		{
			return I + Z;
		}
	}
}
