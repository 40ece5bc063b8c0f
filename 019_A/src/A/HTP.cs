namespace A
{
	/// <summary>A message read from a phone's message database (015 XLV, filled by 017 DAO).</summary>
	public class HTP
	{
	}
}
