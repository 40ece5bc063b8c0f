namespace A
{
	internal sealed class NQW
	{
		internal static YPW I;
	}
}
