namespace ZALRELIN
{
	namespace Device{
	/// <summary>
	/// Values are rotation in degrees, so Left is 90 and Right is 270.
	/// </summary>
	public enum PhotoOrientation
	{
		Up      =0,
		Left   =90,
		Right  =270,
		Down   =180,
		// The names 005 (Normal) and 007 (Ninety) use for the same values.
		Normal  =Up,
		Ninety  =Left,
		// 003's photo item keeps a rotation in degrees beside its orientation (the readable
		// Rotation): none.
		RotateNone =Up
	}
}}
