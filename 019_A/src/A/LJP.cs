namespace A
{
	/// <summary>A calendar event read from a calendar database (015 UDV lists them).</summary>
	public interface LJP
	{
	}
}
