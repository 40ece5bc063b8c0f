namespace A
{
	/// <summary>
	/// A class of this part that only the cast wrapper YVNCast (OSN.cs) names; no file shows a member
	/// of it, so it has none.
	/// </summary>
	internal class YVN
	{
	}
}
