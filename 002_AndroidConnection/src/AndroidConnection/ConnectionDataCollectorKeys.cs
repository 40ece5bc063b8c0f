namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// What ConnectionDataCollector keeps for a connection.
	/// </summary>
	public enum ConnectionDataCollectorKeys
	{
		ConnectionState,
		AdbState,
	}
}
