namespace A
{
	/// <summary>One playlist: its tracks (IG) and the id of its parent (EZ).</summary>
	public interface EJP : JNP, RJP, IKQ, WRN
	{
		CJP IG { get; }
		object EZ { get; }
	}
}
