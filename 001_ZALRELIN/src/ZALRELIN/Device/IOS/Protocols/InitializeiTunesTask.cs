/*
 * Replays a fixed series of lockdown reads and writes: most values are read and written straight
 * back, CanShutdown is set to iTunes, and from iOS 6 the updates-available flag is written too.
 * From iOS 7 it polls for the sync-setup-completed file every 200 ms for up to 5 seconds, then
 * always waits another 3 seconds. Only the tethered, CanShutdown and updates-available writes
 * decide the result; the other write statuses are ignored.
 */
using System;
using AsyncTask = A.YMN;

namespace ZALRELIN.Device.IOS.Protocols {
	public class InitializeiTunesTask : AsyncTask {
		public InitializeiTunesTask(AMDevice device) {
			this.device = device;
		}

		protected override bool I(object workUserState) {
			return PreflightTether();
		}

		private bool PreflightTether() {
			LockdownErrorCode tetheredStatus;
			Session preflightSession = device.NewSession;
			try {
				// A missing or non-bool value is written back as true.
				bool value = true;
				object valueObj = preflightSession.GetValueObject(string.Empty, "ActivationPreflightTethered");
				if (valueObj is bool) {
					value = (bool)valueObj;
				}
				tetheredStatus = preflightSession.SetValue(string.Empty, "ActivationPreflightTethered", value);

				valueObj = preflightSession.GetValueObject(string.Empty, "ActivationPreflightRequired");
				// A null value casts to null; a non-string value makes the cast throw, and the
				// finally still disposes the session.
				preflightSession.SetValue(string.Empty, "ActivationPreflightRequired", (string)valueObj);
				valueObj = preflightSession.GetValueObject(string.Empty, "ActivationPreflightSupportedUsbProtocolVersion");
				double doubleValue = 0;
				if (valueObj is double) {
					doubleValue = (double)valueObj;
				}
				preflightSession.SetValue(string.Empty, "ActivationPreflightSupportedUsbProtocolVersion", doubleValue);
			} finally {
				if (preflightSession != null) {
					preflightSession.Dispose();
				}
			}
			// Each group uses its own session, disposed before the next one opens.
			using (Session session = device.NewSession) {
				object obj = session.GetValueObject("AtlasRelay", "ShouldSuppressMarqueeAlert");
				session.SetValue("AtlasRelay", "ShouldSuppressMarqueeAlert", (string)obj);

				obj = session.GetValueObject("AtlasRelay", "AtlasHubAdvertisementPolicy");
				session.SetValue("AtlasRelay", "AtlasHubAdvertisementPolicy", (string)obj);

				obj = session.GetValueObject("AtlasRelay", "AtlasHubInitializationTriggered");
				session.SetValue("AtlasRelay", "AtlasHubInitializationTriggered", (string)obj);

				obj = session.GetValueObject("AtlasRelay", "AtlasHubInitializationTriggerReason");
				session.SetValue("AtlasRelay", "AtlasHubInitializationTriggerReason", (string)obj);
			}
			using (Session session = device.NewSession) {
				object obj = session.GetValueObject("com.apple.mobile.iTunes", "iTunesCloudUpload");
				session.SetValue("com.apple.mobile.iTunes", "iTunesCloudUpload", (string)obj);
			}
			LockdownErrorCode status;
			using (Session session = device.NewSession) {
				status = session.SetValue("com.apple.springboardservices", "CanShutdown", "iTunes");
			}
			LockdownErrorCode status3 = LockdownErrorCode.Success;
			if (device.Info.ProductVersion.Major >= 6) {
				using (Session session = device.NewSession) {
					bool value = true;
					object obj = session.GetValueObject(string.Empty, "ActivationPreflightUpdatesAvailable");
					if (obj is bool) {
						value = (bool)obj;
					}
					status3 = session.SetValue(string.Empty, "ActivationPreflightUpdatesAvailable", value);
				}
				if (device.Info.ProductVersion.Major >= 7) {
					AFCFileService fileService = device.FileService;
					int startTick = Environment.TickCount;
					// Subtracting TickCount values keeps the elapsed time right across its
					// wraparound; cancellation through ZL also ends the wait.
					while (!this.ZL && (Environment.TickCount - startTick < 5000)) {
						if (fileService.FileExists(AFCFileService.SyncSetupCompletedPath)) {
							break;
						}
						base.TB(200);
					}
					base.TB(3000);
				}
			}
			return ((tetheredStatus == LockdownErrorCode.Success) && (status == LockdownErrorCode.Success) && (status3 == LockdownErrorCode.Success));
		}

		private AMDevice device;
	}
}
