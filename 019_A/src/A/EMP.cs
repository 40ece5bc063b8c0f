namespace A
{
	/// <summary>
	/// Marks the Android device (YMP) of the Android part. The callers call no member through it.
	/// </summary>
	public interface EMP
	{
	}
}
