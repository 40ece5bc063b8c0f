namespace A
{
	/// <summary>A message thread read from a phone's message database (015 NLV).</summary>
	public class ZTP
	{
	}
}
