namespace A
{
	/// <summary>A device's application service: its application list OA and whether it is on (RW).</summary>
	public interface ZNP : XNP
	{
		YNP OA { get; }
		bool RW { get; }
	}
}
