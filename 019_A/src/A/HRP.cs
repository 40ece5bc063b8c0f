namespace A
{
	/// <summary>Contact value list (numbers, mail, web, messaging addresses).</summary>
	public interface HRP : TRP<VMP>
	{
	}
}
