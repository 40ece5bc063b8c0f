namespace A
{
	/// <summary>A calendar account (IIP holds them).</summary>
	public interface XIP : NIP, IKQ, XJP, WRN
	{
	}
}
