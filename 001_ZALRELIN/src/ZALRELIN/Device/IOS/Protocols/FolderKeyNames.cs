namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The backup folder's manifest and its encryption flag, which AppleMobileBackup.IsBackupEncrypted
	/// reads. No file holds the class; written from that caller, with the names the readable copy
	/// gives them: Manifest.plist (iTunesRestore.BackupPlist) and the "IsEncrypted" key RestoreTask
	/// reads.
	/// </summary>
	public static class FolderKeyNames {
		public const string ManifestPlistFile = iTunesRestore.BackupPlist;
		public const string NodeName_IsEncrypted = "IsEncrypted";
	}
}
