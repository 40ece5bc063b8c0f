namespace A
{
	/// <summary>A contract the app service IO declares; no file calls a member through it.</summary>
	internal interface RO
	{
	}
}
