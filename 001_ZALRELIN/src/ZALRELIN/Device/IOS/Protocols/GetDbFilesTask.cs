using System;
using System.Collections.Generic;
using System.IO;
using A;
using AsyncTask = A.YMN;
using TaskStep = A.IAN;

namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The step RestoreTask runs before it opens the backup service: the restore starts only when
	/// this task succeeds. No file holds it or shows its work; written from that caller (it hands
	/// the device alone and reads back only the result) and its name: it takes the device's user
	/// databases (GetUserDatabasesTask with AMDeviceResKey.UserDatabases, the file relay before
	/// iOS 8, a partial backup after) into a folder of the device's UDID under the temporary
	/// folder, before the restore overwrites them on the device.
	/// </summary>
	public class GetDbFilesTask : AsyncTask {
		private readonly AMDevice device;
		private IList<string> attachmentFiles;

		public GetDbFilesTask(AMDevice device, SyncCompletedHandler completed, object userState) : base(completed, userState) {
			this.device = device;
		}

		protected override bool I(object workUserState) {
			string outputPath = Path.Combine(Path.GetTempPath(), device.UDID);
			GetUserDatabasesTask task = new GetUserDatabasesTask(device, AMDeviceResKey.UserDatabases, outputPath, null, null);
			bool succeed = NB(task, string.Empty, default(TaskStep), 1d);
			attachmentFiles = task.AttachmentFiles;
			return succeed;
		}

		/// <summary>The attachment files the step took, as GetUserDatabasesTask gives them.</summary>
		public IList<string> AttachmentFiles {
			get { return attachmentFiles; }
		}
	}
}
