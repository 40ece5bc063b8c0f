/*
 * Fetches the device databases for one resource key while holding that key's device lock, and
 * keeps the attachment paths the work reports. Below iOS 8 it maps the key to a relay source,
 * include folders and file count through GetDiskPath and runs a FileRelayTask into a UserDatabases
 * subfolder; from iOS 8 it runs a UserDatabasesBackupTask into outputPath itself. The child runs
 * through NB, its result becomes this task's result, and the elapsed time is logged.
 */
using System;
using A;
using System.Collections.Generic;
using System.Diagnostics;
using ZALRELIN.Common;

using AsyncTask = A.YMN;
using IAsyncTaskExecution = A.YMN;
using IAsyncTask = A.YMN;
using TaskStep = A.IAN;

namespace ZALRELIN.Device.IOS.Protocols {
	public class GetUserDatabasesTask : AsyncTask {
		public GetUserDatabasesTask(AMDevice device, AMDeviceResKey resKey, string outputPath, SyncCompletedHandler completed, object userState) : base(completed, userState) {
			this.device = device;
			this.resKey = resKey;
			this.outputPath = outputPath;
		}

		protected override bool I(object workUserState) {
			bool succeed = false;
			Stopwatch   stopWatch = Stopwatch.StartNew();
			if (device.Info.ProductVersion.Major < 8) {
				string[] includeFolders;
				int fileCount;
				string diskPath = GetDiskPath(resKey, out includeFolders, out fileCount);
				// Call history, photo, media and unknown keys give no source, so nothing is locked
				// or copied and the task returns false.
				if (!string.IsNullOrEmpty(diskPath)) {
					device.BeginLockRes(resKey);
					try {
						outputPath = PathUtility.Combine(outputPath, "UserDatabases");
						FileRelayTask getSmsTask = new FileRelayTask(device, diskPath, includeFolders, fileCount, outputPath, null, null);
						succeed = base.NB(getSmsTask, string.Empty, default(TaskStep), 1d);
						attachmentFiles = getSmsTask.AttachmentFiles;
					} finally {
						device.EndLockRes(resKey);
					}
				}
			} else {
				device.BeginLockRes(resKey);
				try {
					UserDatabasesBackupTask backupTask = new UserDatabasesBackupTask(device, outputPath, AppleBackupOptions.None, null, null);
					succeed = base.NB(backupTask, string.Empty, default(TaskStep), 1d);
					attachmentFiles = backupTask.AttachmentFiles;
				} finally {
					device.EndLockRes(resKey);
				}
			}
			stopWatch.Stop();
			TimeSpan timeSpan = stopWatch.Elapsed;
			JKN.I(string.Format("定位用户数据库文件文件引用耗时:{0}秒", stopWatch.Elapsed.TotalSeconds), MKN.Info);

			return succeed;
		}

		private string GetDiskPath(AMDeviceResKey resKey, out string[] include, out int count) {
			include = null;
			count = 0;
			switch (resKey) {
				case AMDeviceResKey.AddressBook:
					count = 7;
					include = FileRelayService.AddressBookFolders;
					if (device.Info.ProductVersion.Major < 7) {
						resKey = AMDeviceResKey.UserDatabases;
						return FileRelayService.UserDatabases;
					} else {
						return FileRelayService.AddressBookFolder;
					}
				case AMDeviceResKey.SMS:
					resKey = AMDeviceResKey.UserDatabases;
					break;
				case AMDeviceResKey.Calendar:
					include = new string[] { "Calendar" };
					count = 5;
					return FileRelayService.UserDatabases;
				case AMDeviceResKey.UserDatabases:
					break;
				case AMDeviceResKey.CallHistory:
				case AMDeviceResKey.Photo:
				case AMDeviceResKey.Media:
				default:
					return string.Empty;
			}
			include = new string[] {
				FileRelayService.AddressBookFolder,
				FileRelayService.AddressBookFolder,
				FileRelayService.SMSFolder,
				"Calendar",
			};
			return FileRelayService.UserDatabases;
		}

		public IList<string> AttachmentFiles {
			get {
				return attachmentFiles;
			}
		}

		private AMDevice device;
		private AMDeviceResKey resKey;
		private string outputPath;
		/// <summary>
		/// Stays null when no child ran.
		/// </summary>
		IList<string> attachmentFiles;
	}
}
