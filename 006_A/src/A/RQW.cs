namespace A
{
	internal sealed class RQW
	{
		internal static WFL I(object I)
		{
			return (WFL)I;
		}
	}
}
