namespace A
{
	/// <summary>A music or recording file of a device's media list (VAP).</summary>
	public interface OAP : IXVONO, UXP, CXP, FXP, IKQ, WRN, WNP, RJP
	{
	}
}
