namespace A
{
	/// <summary>A media file of a folder's file list (WAP), with picture size (LNP).</summary>
	public interface DAP : IXVONO, LNP, UXP, CXP, FXP, IKQ, WRN, WNP, RJP
	{
	}
}
