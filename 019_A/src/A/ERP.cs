namespace A
{
	/// <summary>Contact date list.</summary>
	public interface ERP : ARP<WMP>
	{
	}
}
