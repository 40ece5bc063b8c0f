using DirectorySource = A.BCX;
using DirectoryStorage = A.BCX;

namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The whole backup into one folder, which AppleMobileBackup.Backup starts. No file holds it
	/// (nor its obfuscated twin RWL, which that copy's entry point HLL starts); written from that
	/// caller: BackupTask reading and writing the folder at the given path, as
	/// UserDatabasesBackupTask's folder constructor makes its partial backup.
	/// </summary>
	public class FullBackupTask : BackupTask {
		public FullBackupTask(AMDevice device, string folderPath, AppleBackupOptions options, SyncCompletedHandler completed, object userState)
			: base(device, new DirectorySource(folderPath), new DirectoryStorage(folderPath), options, completed, userState) {
		}
	}
}
