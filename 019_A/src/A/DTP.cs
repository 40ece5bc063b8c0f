namespace A
{
	/// <summary>One message, with its attachments (XG).</summary>
	public interface DTP : UAP, IKQ, XJP, WRN
	{
		QTP XG { get; }
	}
}
