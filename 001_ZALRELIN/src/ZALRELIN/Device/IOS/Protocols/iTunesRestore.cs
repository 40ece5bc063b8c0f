namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The names of a backup folder's own files that BackupTask keeps under their names (it maps
	/// each to itself and never renames it). No file holds the class; written from that caller:
	/// BackupMbdb is the manifest database that BackupManifest reads (its name differs from the
	/// task's own Manifest.mbdb, as both are keys of one map), StatusPlist and BackupPlist the
	/// status and manifest property lists a full backup deletes first.
	/// </summary>
	public static class iTunesRestore {
		public const string BackupMbdb = A.BackupManifest.DbFileName;
		public const string StatusPlist = "Status.plist";
		public const string BackupPlist = "Manifest.plist";
	}
}
