namespace A
{
	/// <summary>Handles a media conversion's progress and events (MediaConverter.Progress).</summary>
	public delegate void WJR(object sender, ConvertEventArgs e);
}
