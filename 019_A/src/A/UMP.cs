namespace A
{
	/// <summary>A calendar as the calendar database's Calendar table holds it (015 KDV reads it with the row id as ID).</summary>
	public class UMP
	{
		public int ID;

		public string title;
	}
}
