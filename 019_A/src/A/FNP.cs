namespace A
{
	/// <summary>A data folder of an application: the file system it is on (EQ), its medium (JL) and path (VW).</summary>
	public interface FNP
	{
		TMP EQ { get; }
		QNP JL { get; }
		string VW { get; }
	}
}
