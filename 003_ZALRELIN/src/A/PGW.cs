using ZALRELIN.Device.Connection;

namespace A
{
	/// <summary>
	/// The connection data of a device (its readable name in the other version's ConnectTask.cs is
	/// DriverConnectUtil), written from its one caller in the build: BX notes a failed install of
	/// the helper app (WL: the device, the task's error code and text), kept for the device's
	/// connection in 002's ConnectionDataCollector under InstallError.
	/// </summary>
	internal static class PGW
	{
		internal static void WL(YMP device, string errorCode, string errorText)
		{
			ConnectionDataCollector.Add(device.VW, ConnectionDataCollectorKeys.InstallError, string.Format("{0}: {1}", errorCode, errorText));
		}
	}
}
