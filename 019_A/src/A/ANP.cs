namespace A
{
	/// <summary>A media folder (album, playlist folder) with its name TL.</summary>
	public interface ANP
	{
		string TL { get; }
	}
}
