namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// A device's state as adb reports it (adb get-state, adb devices).
	/// </summary>
	public enum AdbState
	{
		Unknown,
		Offline,
		Device,
		Bootloader,
		Recovery,
		Sideload,
		Unauthorized,
		NoPermissions,
	}
}
