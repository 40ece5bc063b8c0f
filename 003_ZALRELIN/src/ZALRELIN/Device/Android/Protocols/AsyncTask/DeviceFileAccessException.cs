using A;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
	/// <summary>
	/// A file on the phone could not be opened (too many open files, error 24, or any refused open
	/// that is no create). Written from its caller (SyncStream.CreateException), a device I/O error
	/// as the other device errors are (012's DeviceInfoException).
	/// </summary>
	public class DeviceFileAccessException : DeviceInfoException
	{
		public DeviceFileAccessException()
			: base("The file on the device cannot be opened.")
		{
		}
	}
}
