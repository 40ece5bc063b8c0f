namespace A
{
	/// <summary>A calendar event's reminder (alarm) read from a calendar database (015 UDV lists them).</summary>
	public interface QJP
	{
	}
}
