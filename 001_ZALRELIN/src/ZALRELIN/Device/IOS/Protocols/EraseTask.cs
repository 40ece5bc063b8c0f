using System;
using AsyncTask = A.YMN;

namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The step BackupTask runs before it opens the backup service: the backup starts only when
	/// this task succeeds. No file holds it; written from that caller and the files beside it. The
	/// photo library saver (BackupPhotoLibrarySaver) moves the device's PhotoData/Sync and
	/// PhotoData/Thumbnails under PhotoLibrary_MGBAK while it works; a run that stopped half way
	/// leaves them there, where a backup would miss them. This task erases that leftover as the
	/// saver's Delete does: the moved folders go back to their places, then PhotoLibrary_MGBAK is
	/// deleted. It succeeds when no PhotoLibrary_MGBAK is left on the device.
	/// </summary>
	public class EraseTask : AsyncTask {
		private const string BackupFolder = "PhotoLibrary_MGBAK";
		private const string PhotoDataSync = "PhotoData/Sync";
		private const string PhotoDataThumbnails = "PhotoData/Thumbnails";
		private const string BackupPhotoDataSync = "PhotoLibrary_MGBAK/PhotoData_Sync";
		private const string BackupPhotoDataThumbnails = "PhotoLibrary_MGBAK/PhotoData_Thumbnails";

		private readonly AMDevice device;

		public EraseTask(AMDevice device, SyncCompletedHandler completed, object userState) : base("Erase", completed, userState) {
			this.device = device;
		}

		protected override bool I(object workUserState) {
			AFCFileService fileService = device.FileService;
			if (fileService == null) {
				return false;
			}
			if (!fileService.DirectoryExists(BackupFolder)) {
				return true;
			}
			if (fileService.DirectoryExists(BackupPhotoDataSync)) {
				fileService.Rename(BackupPhotoDataSync, PhotoDataSync);
				fileService.Rename(BackupPhotoDataThumbnails, PhotoDataThumbnails);
			}
			return fileService.DeleteDirectory(BackupFolder);
		}
	}
}
