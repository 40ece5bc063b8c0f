using System.IO;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// Written from its caller (BackupTask writes a backup's status and manifest lists through
	/// it): saves a property list to a stream as an XML property list file.
	/// </summary>
	public static class PListHelper {
		public static void SavePlistFile(NSPropertyList plist, Stream stream) {
			plist.Save(stream, NSPropertyListFormat.Xml);
		}
	}
}
