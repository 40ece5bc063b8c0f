namespace A
{
	/// <summary>
	/// Marks a media folder that holds items of its own (albums, favourite folders). The callers
	/// call no member through it.
	/// </summary>
	public interface JJP
	{
	}
}
