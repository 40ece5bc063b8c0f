namespace A
{
	/// <summary>
	/// The root folder of one entry of the role data (SVI makes it from the entry, OWI takes it),
	/// under which QWI lists the media files. No file shows its members.
	/// </summary>
	internal sealed class MBS
	{
		private MBS ()
		{
		}
	}
}
