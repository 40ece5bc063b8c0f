namespace A
{
	/// <summary>One playlist: its tracks (IG), the id of its parent (EZ) and its kind (YP).</summary>
	public interface EJP : JNP, RJP, IKQ, WRN
	{
		CJP IG { get; }
		object EZ { get; }
		FJP YP { get; }
	}
}
