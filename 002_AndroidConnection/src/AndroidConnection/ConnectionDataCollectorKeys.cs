namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// What ConnectionDataCollector keeps for a connection.
	/// </summary>
	public enum ConnectionDataCollectorKeys
	{
		ConnectionState,
		AdbState,
		// The last failed install of the helper app on the device (003's PGW.WL: error code and
		// text); no other key has that meaning.
		InstallError,
	}
}
