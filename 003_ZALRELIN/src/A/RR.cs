namespace A
{
	/// <summary>The kind of an error that JR reports through its Error event (an exception of its session).</summary>
	internal enum RR
	{
		Exception
	}
}
