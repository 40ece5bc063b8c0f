namespace A
{
	/// <summary>JR's Error event: the message and its kind.</summary>
	internal delegate void MR(string errorMessage, RR type);
}
