using A;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
	/// <summary>
	/// The path a stream was opened on names a folder on the phone (the helper app's error 21,
	/// SyncStream.StreamError.IsDirectory). Written from its caller (SyncStream.CreateException), a
	/// device I/O error as the other device errors are (012's DeviceInfoException).
	/// </summary>
	public class DeviceIsDirectoryException : DeviceInfoException
	{
		public DeviceIsDirectoryException()
			: base("The path on the device is a directory.", (int)SyncStream.StreamError.IsDirectory)
		{
		}
	}
}
