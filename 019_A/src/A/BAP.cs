namespace A
{
	/// <summary>A device's music service: the music files (HI), playlists (DX), filters and file types.</summary>
	public interface BAP : ONP, VNP, XNP, DRN, CIN, HIN, FIN
	{
		VAP HI { get; }
	}
}
