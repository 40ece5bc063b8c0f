namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The device's error codes that RestoreTask compares with the "ErrorCode" of the backup
	/// service's result: Darwin errno values under their errno names (no file holds the enum;
	/// written from that caller, with only the members it reads).
	/// </summary>
	public enum MobileErrorCodeForMac {
		ENOENT = 2,
		ENOSPC = 28,
	}
}
