namespace A
{
	/// <summary>A calendar attendee: id, name (IB) and mail address (RB).</summary>
	public interface AIP : XJP
	{
		string IB { get; }
		string RB { get; }
	}
}
