namespace A
{
	/// <summary>Kind of a playlist (EJP.YP): a normal one or the master (library) list.</summary>
	public enum FJP
	{
		Normal = 0,
		Master = 1
	}
}
