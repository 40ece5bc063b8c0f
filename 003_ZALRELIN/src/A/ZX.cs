namespace A
{
	/// <summary>A contract the file system service AX declares; no file calls a member through it.</summary>
	internal interface ZX
	{
	}
}
