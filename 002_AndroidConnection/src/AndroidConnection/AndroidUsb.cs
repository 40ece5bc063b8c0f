namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// The Android USB driver's device interface class: an adb interface node in it is still held
	/// by the Android USB driver rather than by adb.
	/// </summary>
	public static class AndroidUsb
	{
		public const string InterfaceClassGuid = "{3F966BD9-FA04-4EC5-991C-D326973B5128}";
	}
}
