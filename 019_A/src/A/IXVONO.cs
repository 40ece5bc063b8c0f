namespace A
{
	/// <summary>A media file with a play length (FN, seconds).</summary>
	public interface IXVONO : UXP, CXP, FXP, IKQ, WRN, WNP, RJP
	{
		double FN { get; }
	}
}
