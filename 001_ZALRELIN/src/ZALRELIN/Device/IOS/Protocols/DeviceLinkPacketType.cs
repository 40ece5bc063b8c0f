namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The first byte of a file transfer packet of the backup service's device link, as BackupTask
	/// reads and sends them (written from it: its comments give the values; 0x00 ends a file and
	/// 0x06 reports a file that could not be sent). RestoreTask names the same bytes StreamType:
	/// File, End, RemoteError and Error.
	/// </summary>
	public enum DeviceLinkPacketType : byte {
		DL_CODE_ERROR_REMOTE = 0x0B,
		DL_CODE_FILE_DATA = 0x0C,
		End = 0x00,
		Error = 0x06,
		RemoteError = DL_CODE_ERROR_REMOTE,
		File = DL_CODE_FILE_DATA,
	}
}
