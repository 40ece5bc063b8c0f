namespace A
{
	/// <summary>Contact instant-messaging address list.</summary>
	public interface ZRP : TRP<OMP>
	{
	}
}
