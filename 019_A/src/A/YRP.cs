namespace A
{
	/// <summary>Contact organization list.</summary>
	public interface YRP : ARP<NMP>
	{
	}
}
