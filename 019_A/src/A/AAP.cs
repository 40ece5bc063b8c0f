namespace A
{
	/// <summary>
	/// A device's application service (YMP.NL). The callers call no member through it.
	/// </summary>
	public interface AAP
	{
	}
}
