namespace A
{
	/// <summary>A photo album folder: its photos (IG) and the id of its parent (IH).</summary>
	public interface AJP : JNP, JJP, RJP, IKQ, WRN
	{
		ZJP IG { get; }
		object IH { get; }
	}
}
