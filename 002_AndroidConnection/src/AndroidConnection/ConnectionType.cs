namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// The transport a device was found over; the Android connections know adb.
	/// </summary>
	public enum ConnectionType
	{
		Adb,
	}
}
