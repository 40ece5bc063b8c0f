using System;
using System.IO;

namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// Written from its caller (BackupTask stamps a received backup file): sets the creation time
	/// of the file an open stream writes.
	/// </summary>
	public static class FileStreamHelper {
		public static void SetCreationTime(FileStream stream, DateTime time) {
			File.SetCreationTime(stream.Name, time);
		}
	}
}
