namespace A
{
	/// <summary>Handles a media graph's state change (MediaGraph.StateChanged).</summary>
	public delegate void PAR(object sender, StateChangedEventArgs e);
}
