namespace A
{
	/// <summary>JR's PortChanged event: the session and its new port.</summary>
	internal delegate void IR(object sender, int newPort);
}
