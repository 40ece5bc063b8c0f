namespace A
{
	/// <summary>
	/// A data-store read's progress in percent (LON.DL); the message lists hand their task's IW.
	/// </summary>
	internal delegate void CVN(int percentage);
}
