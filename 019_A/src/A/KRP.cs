namespace A
{
	/// <summary>Contact postal address list.</summary>
	public interface KRP : ARP<SMP>
	{
	}
}
