namespace A
{
	/// <summary>
	/// Marks an application item (ENP) of the Android part. The callers call no member through it.
	/// </summary>
	public interface CNP
	{
	}
}
