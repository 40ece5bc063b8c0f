using System;
using A;
using AsyncTask = A.YMN;

namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// The step BackupTask runs before it opens the backup service: the backup starts only when
	/// this task succeeds. No file of the readable copy holds it; its twin in the obfuscated copy
	/// (A.ZLL, which that copy's backup task CLL runs at the same place) shows what it does: while
	/// the device encrypts its backups, it asks for the backup password (the twin's named step,
	/// KOL.I(7100), whose answer is the password) and erases it, running the password change
	/// from it to none (BackupPasswordTask, the obfuscated GLL); a failed change asks again. It
	/// fails when the step is refused or answers no password.
	/// </summary>
	public class EraseTask : AsyncTask {
		private readonly AMDevice device;

		public EraseTask(AMDevice device, SyncCompletedHandler completed, object userState) : base(completed, userState) {
			this.device = device;
		}

		protected override bool I(object workUserState) {
			bool result = false;
			object reply;
			while (!ZL) {
				if (!device.Info.IsBackupEncrypted) {
					result = true;
					break;
				}
				if (!WB(KOL.I(7100), IAN.I, string.Empty, false, out reply)) {
					return false;
				}
				string password = reply as string;
				if (string.IsNullOrEmpty(password)) {
					return false;
				}
				result = NB(new BackupPasswordTask(device, password, string.Empty, null, null));
				if (result) {
					break;
				}
			}
			return result;
		}
	}
}
