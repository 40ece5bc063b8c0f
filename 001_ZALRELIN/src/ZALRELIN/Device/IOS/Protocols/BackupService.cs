using System;
using A;
using System.Collections.Generic;
using System.Text;
using ZALRELIN.Common;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.IOS.Protocols
{
	public class BackupService : MobileSyncService
	{
		public BackupService(AMDevice device)
		    : base(device, ServiceName)
		{
			// The value 300 is stored in versionOk for the base MobileSyncService.
			versionOk = 300;
		}

		public static readonly string ServiceName = "com.apple.mobilebackup";

		protected override void OnStarted()
		{
			base.OnStarted();

			// The exchange is only attempted when the base start actually started the service.
			if (this.Started)
			{
				// SendBinaryPacket runs first, and ReceiveBinaryPacket is only called if the send
				// succeeded. A failure at either step leaves result false.
				bool result = SendBinaryPacket(CreateDLVersionExchangePacket())
				              && ReceiveBinaryPacket("DLMessageVersionExchange");

				if (!result)
				{
					// If the version exchange fails, the service stops, so no backup, restore or
					// password request is sent over a link that never agreed on a version.
					this.Stop();
				}
			}
		}

		/// <summary>
		/// Craft the backup plist, and send it to the attached device.
		/// Status updates will be delivered through the LocalProgress and RemoteProgress events, and the result passed to the EndedSync event
		/// </summary>
		/// <param name="options">The options flags used to customize the backup behavior</param>
		public bool StartBackup(AppleBackupOptions options)
		{
			var packet = CraftBackupRequestPacket(Id.UDID, options);
			return SendBinaryPacket(packet);
		}

		/// <summary>
		/// Craft the restore plist, and send it to the attached device
		/// Status updates will be delivered through the LocalProgress and RemoteProgress events, and the result passed to the EndedSync event
		/// </summary>
		/// <param name="options">The options flags used to customize the restore behavior</param>
		public bool StartRestore(string password, AppleRestoreOptions options)
		{
			var packet = CraftRestoreRequestPacket(Id.UDID, password, options);
			return SendBinaryPacket(packet);
		}

		/// <summary>
		/// Craft the change password plist, and send it to the attached device.
		/// Status updates will be delivered through the LocalProgress and RemoteProgress events, and the result passed to the EndedSync event
		/// Do not use when adding or clearing a password since it is idempotent and will not cause the passcode alert to display on the device.
		/// </summary>
		/// <param name="oldPassword">Old password</param>
		/// <param name="newPassword">New password</param>
		public bool StartChangePassword(string oldPassword, string newPassword)
		{
			var packet = CraftChangePasswordRequestPacket(id.UDID, oldPassword, newPassword);
			return this.SendBinaryPacket(packet);
		}

		/// <summary>
		/// Craft the change password plist, and send it to the attached device.
		/// Status updates will be delivered through the LocalProgress and RemoteProgress events, and the result passed to the EndedSync event
		/// This version will cause the passcode alert to display on the device so the user can enter their current password, the "iPhone backup" dialog will be displayed so they
		/// can select the new password, and then a dialog will be displayed for them to verify the password
		/// </summary>
		/// <param name="password">Old password</param>
		public bool StartClearPassword(string password)
		{
			// An empty new password is left out of the request entirely, so only OldPassword is
			// sent.
			return StartChangePassword(password, string.Empty);
		}

		/// <summary>
		/// Craft the change password plist, and send it to the attached device.
		/// Status updates will be delivered through the LocalProgress and RemoteProgress events, and the result passed to the EndedSync event
		/// This version will cause the iTunes "iPhone backup" password dialog to open on the device, and then a dialog will be displayed to verify the password.
		/// The final dialog would be the same if you called StartBackup with the AppleBackupOpions.SetBackupPassword enabled
		/// </summary>
		/// <param name="password">New password</param>
		public bool StartAddPassword(string password)
		{
			// An empty old password is left out of the request, so only NewPassword is sent.
			return StartChangePassword(string.Empty, password);
		}

		/// <summary>
		/// Computes the SHA1 hash of the domain and file path for querying/assembling the on-disk representation of backup/restore data
		/// </summary>
		/// <param name="domain">Appended domain name (ie: com.apple.Dock)</param>
		/// <param name="filePath">Appended file path (ie: Library/Preferences/com.apple.Dock.plist)</param>
		/// <returns>SHA1 hash of the appended domain and file path</returns>
		public static string GetBackupFileName(string domain, string filePath)
		{
			// The domain and path are joined with a single hyphen before hashing with UTF-8. For
			// example, "com.apple.Dock" and "Library/Preferences/com.apple.Dock.plist" are hashed
			// as "com.apple.Dock-Library/Preferences/com.apple.Dock.plist". Changing the separator
			// or the encoding changes every derived name.
			return Hashing.GetSha1Hash((domain + "-" + filePath), Encoding.UTF8, false);
		}
		#region Encapsulated plist wrapper functions

		NSPropertyList CreateDLVersionExchangePacket()
		{
			NSArray array = new NSArray();
			// The supported versions are offered as the doubles 2.0 and 2.1 inside the
			// version-exchange message.
			array.Add(2.0);
			array.Add(2.1);
			NSDictionary response = new NSDictionary();
			response.Add("DLMessage", "DLMessageVersionExchange");
			response.Add("SupportedProtocolVersions", array);

			NSArray exchange = new NSArray();
			exchange.Add("DLMessageVersionExchange");
			exchange.Add(response);

			return new NSPropertyList(exchange);
		}

		NSPropertyList CraftBackupRequestPacket(string udid, AppleBackupOptions options)
		{
			NSDictionary backupFlags = new NSDictionary();
			backupFlags["BackupEncryptionEnabled"] = ((options & AppleBackupOptions.BackupRestoreSystemFiles) == AppleBackupOptions.BackupRestoreSystemFiles);
			// This flag is the negation of BackupPreserveSettings, so applications are backed up
			// unless that option is set.
			backupFlags["BackupApplicationsEnabled"] = !((options & AppleBackupOptions.BackupPreserveSettings) == AppleBackupOptions.BackupPreserveSettings);
			backupFlags["BackupPhotosEnabled"] = ((options & AppleBackupOptions.BackupPreserveCameraRoll) == AppleBackupOptions.BackupPreserveCameraRoll);
			backupFlags["BackupForceFull"] = ((options & AppleBackupOptions.ForceFullBackup) == AppleBackupOptions.ForceFullBackup);
			backupFlags["BackupNotifySpringBoard"] = ((options & AppleBackupOptions.BackupNotifySpringBoard) == AppleBackupOptions.BackupNotifySpringBoard);

			NSDictionary request = new NSDictionary();
			request.Add("DLMessage", "DLMessageBackupRequest");
			if (backupFlags.Count > 0)
			{
				request.Add("BackupFlags", backupFlags);
			}
			request.Add("TargetIdentifier", udid);

			NSArray backup = new NSArray();
			backup.Add("DLMessageVersionExchange");
			backup.Add(request);

			return new NSPropertyList(backup);
		}

		NSPropertyList CraftRestoreRequestPacket(string udid, string password, AppleRestoreOptions options)
		{
			NSDictionary restoreFlags = new NSDictionary();
			// The BackupPassword key is present only when a password is given. A null or empty
			// password sends no key at all.
			if (!string.IsNullOrEmpty(password))
			{
				restoreFlags.Add("BackupPassword", password);
			}

			restoreFlags.Add("RestoreSystemFiles", ((options & AppleRestoreOptions.RestoreSystemFiles) == AppleRestoreOptions.RestoreSystemFiles));
			restoreFlags.Add("RestoreShouldReboot", ((options & AppleRestoreOptions.RestoreShouldReboot) == AppleRestoreOptions.RestoreShouldReboot));
			// This flag is the negation of RestoreCopyBackup, so leaving that option unset makes
			// RestoreDontCopyBackup true.
			restoreFlags.Add("RestoreDontCopyBackup", !((options & AppleRestoreOptions.RestoreCopyBackup) == AppleRestoreOptions.RestoreCopyBackup));
			// This flag is the negation of RestoreSettings, so leaving that option unset makes
			// RestorePreserveSettings true.
			restoreFlags.Add("RestorePreserveSettings", !((options & AppleRestoreOptions.RestoreSettings) == AppleRestoreOptions.RestoreSettings));
			restoreFlags.Add("RemoveItemsNotRestored", ((options & AppleRestoreOptions.RemoveItemsNotRestored) == AppleRestoreOptions.RemoveItemsNotRestored));
			restoreFlags.Add("RestorePreserveCameraRoll", ((options & AppleRestoreOptions.RestorePreserveCameraRoll) == AppleRestoreOptions.RestorePreserveCameraRoll));

			NSDictionary request = new NSDictionary();
			request.Add("DLMessage", "DLMessageRestoreRequest");
			if (restoreFlags.Count > 0)
			{
				request.Add("BackupFlags", restoreFlags);
			}
			// The same UDID is used as both source and target, so a restore always goes back to
			// the device that is connected.
			request.Add("SourceIdentifier", udid);
			request.Add("TargetIdentifier", udid);

			NSArray restore = new NSArray();
			restore.Add("DLMessageVersionExchange");
			restore.Add(request);

			return new NSPropertyList(restore);
		}

		NSPropertyList CraftChangePasswordRequestPacket(string udid, string oldPassword, string newPassword)
		{
			NSDictionary request = new NSDictionary();
			request.Add("DLMessage", "DLMessageChangePasswordRequest");
			// A password key is added only when its value is non-empty. This is how the add and
			// clear variants differ from a full change on the wire.
			if (!string.IsNullOrEmpty(newPassword))
			{
				request.Add("NewPassword", newPassword);
			}
			if (!string.IsNullOrEmpty(oldPassword))
			{
				request.Add("OldPassword", oldPassword);
			}
			request.Add("TargetIdentifier", udid);

			NSArray keybagpassword = new NSArray();
			keybagpassword.Add("DLMessageVersionExchange");
			keybagpassword.Add(request);

			return new NSPropertyList(keybagpassword);
		}

		public NSPropertyList GetErrorPacket(ICollection<string> fileNames, int errorCode, string errorText)
		{
			NSDictionary errorObject = new NSDictionary();
			// A zero error code is replaced with -6, so every per-file entry carries a nonzero
			// code. For example, GetErrorPacket(files, 0, null) reports -6 together with the
			// generic description.
			errorObject.Add("ErrorCode", (errorCode != 0) ? errorCode : -6);
			errorObject.Add("ErrorDescription", string.IsNullOrEmpty(errorText) ? "Unspecified error, check log for more information" : errorText);

			NSDictionary errors = new NSDictionary();
			foreach (string fileName in fileNames)
			{
				// Every file name points to the same errorObject instance, so all listed files
				// report one identical code and description. An empty fileNames collection
				// produces an empty errors dictionary, and the reply is still sent as a
				// multi-status.
				errors.Add(fileName, errorObject);
			}

			// The per-file errors are wrapped in a status response with code -13 and "Multi
			// status". The dictionary goes in the fourth slot, where GetStatusResponse places
			// argument1.
			return GetStatusResponse(-13, "Multi status", errors);
		}

		public NSPropertyList GetStatusResponse(int errorCode, string statusText, object argument1)
		{
			// The reply is a four-element array in fixed order: message name, code, status text,
			// then argument1. The order must not change.
			NSArray arguments = new NSArray();
			arguments.Add("DLMessageStatusResponse");
			arguments.Add(errorCode);

			if (string.IsNullOrEmpty(statusText))
			{
				// An empty or null status text is replaced with the "__kCFPropertyListNull__"
				// marker string, so the third array slot is always a string.
				statusText = "__kCFPropertyListNull__";
			}

			arguments.Add(statusText);

			arguments.Add(argument1);

			return new NSPropertyList(arguments);
		}

		public NSPropertyList GetStatusResponse(bool result)
		{
			if (result)
			{
				return GetStatusResponse();
			}
			else
			{
				// On failure the reply carries code -1 with an empty dictionary as its argument,
				// so the four-slot shape matches the success reply.
				return GetStatusResponse(-1, "Operation failed", new NSDictionary());
			}
		}

		public NSPropertyList GetStatusResponse(object argument1)
		{
			// For success the code is 0 and the text is the null marker, which is the same text an
			// empty statusText would be turned into.
			return GetStatusResponse(0, "__kCFPropertyListNull__", argument1);
		}

		public NSPropertyList GetStatusResponse()
		{
			return GetStatusResponse(new NSDictionary());
		}

		NSDictionary EncapsulateFileMetadata(DateTime lastModified, long lastStatusChange)
		{
			NSDictionary metadata = new NSDictionary();
			metadata.Add("Modified", lastModified);
			// St_Ctime is stored as the raw long that was passed in, while Modified is stored as a
			// DateTime.
			metadata.Add("St_Ctime", lastStatusChange);
			metadata.Add("St_AppleFlags", "uint32:0");

			return metadata;
		}

		#endregion
		#region File creation

		/// <summary>
		/// Creates a plist representing this device in it's current state for an iOS backup operation
		/// </summary>
		/// <param name="device">Attached device</param>
		/// <returns>Plist describing the device's current state</returns>
		public static NSPropertyList GetManifestPlist(AMDevice device)
		{
			string base64Data = "dW5zcGVjaWZpZWQ=";
			NSDictionary counters = new NSDictionary();
			counters.Add("CrashReporter-DisableDialog", false);
			counters.Add("DiagnosticsSpindump", false);
			counters.Add("LastCrash.timestamp", false);
			counters.Add("LastSpindump.timestamp", false);
			counters.Add("ProblemReporter-DisableDialog", false);
			counters.Add("ProblemReporter-UserSubmissionTaken", false);

			NSDictionary diagnostics = new NSDictionary();
			diagnostics.Add("ProblemReports", new NSArray());
			diagnostics.Add("Spinlogs", new NSArray());

			NSDictionary diagnosticsDicts = new NSDictionary();
			diagnosticsDicts.Add("ProblemReports", new NSArray());
			diagnosticsDicts.Add("Spinlogs", new NSArray());

			// PreviousCounters and DiagnosticHistory are built as separate dictionary instances
			// with the same empty ProblemReports and Spinlogs arrays.
			NSDictionary lastDiagnostics = new NSDictionary();
			lastDiagnostics.Add("DiagnosticHistory", diagnosticsDicts);
			lastDiagnostics.Add("PreviousCounters", diagnostics);

			NSDictionary attributes = new NSDictionary();
			attributes.Add("AppVersion", device.Info.BuildVersion);
			attributes.Add("DeviceName", device.Info.DeviceName);
			attributes.Add("ProductType", device.Info.ProductType);
			// ProductVersion is stored as its string form, while the other attributes are passed
			// as they stand.
			attributes.Add("ProductVersion", device.Info.ProductVersion.ToString());
			attributes.Add("SerialNumber", device.Info.SerialNumber);
			attributes.Add("UniqueDeviceID", device.Info.UDID);
			// The WillEncrypt entry holds the counters dictionary, with every value set to false.
			attributes.Add("WillEncrypt", counters);
			attributes.Add("com.apple.MobileDevice.DeviceCapabilities", new NSDictionary());
			attributes.Add("com.apple.MobileDevice.DeviceLocking", new NSDictionary());
			attributes.Add("com.apple.MobileDevice.LastDiagnostics", lastDiagnostics);
			attributes.Add("com.apple.MobileDevice.ProductionInfo", new NSDictionary());
			attributes.Add("com.apple.MobileDevice.DeviceSettings", new NSDictionary());

			NSDictionary backupKeyBag = new NSDictionary();
			backupKeyBag.Add("KeyBagKeyWrap", Convert.FromBase64String(base64Data));
			// KeyBagLastUnlockDate is taken from the local clock each time the manifest is built,
			// so two calls produce different plists.
			backupKeyBag.Add("KeyBagLastUnlockDate", DateTime.Now);
			backupKeyBag.Add("Locked", false);
			backupKeyBag.Add("Attributes", attributes);
			backupKeyBag.Add("KeyBagType", "OTA");
			backupKeyBag.Add("KeyBagUUID", "74657374-6B65-7962-6167-75756964");
			// Only the password-protection flag and the attributes are read from the device. Every
			// other key bag value is fixed.
			backupKeyBag.Add("KeybagIsPasswordProtected", device.Info.PasswordProtected);

			return new NSPropertyList(backupKeyBag);
		}

		#endregion
	}
}
