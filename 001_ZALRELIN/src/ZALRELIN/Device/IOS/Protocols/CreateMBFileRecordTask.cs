using System;
using System.Collections.Generic;
using A;

using MBFileRecord = A.BQL;
using IStreamStorage = A.GDN;

namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// Starts a new Manifest.mbdb for a partial backup whose source has no manifest to copy.
	/// No file holds it; written from its caller (PartialBackupTask hands it the device and the
	/// manifest's storage): the file's start with no records, as AddMBFileTask writes it. Its
	/// obfuscated twin, the camera roll writer in A/LQL.cs (CameraRollManifestWriter.Create takes
	/// the same device and storage), also lists the device's camera roll in it through its photo
	/// database SWL and the writer HWL, which no file holds (LQL stays pending).
	/// </summary>
	public class CreateMBFileRecordTask : AddMBFileTask {
		public CreateMBFileRecordTask(AMDevice device, IStreamStorage storage)
			: base(storage, new List<MBFileRecord>(), false) {
		}
	}
}
