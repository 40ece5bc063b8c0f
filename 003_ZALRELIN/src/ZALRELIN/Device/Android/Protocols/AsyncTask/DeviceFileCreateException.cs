using A;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
	/// <summary>
	/// A file could not be created on the phone; the helper app's text and error code are kept.
	/// Written from its caller (SyncStream.CreateException), a device I/O error as the other device
	/// errors are (012's DeviceInfoException).
	/// </summary>
	public class DeviceFileCreateException : DeviceInfoException
	{
		public DeviceFileCreateException(string message, int error)
			: base(message, error)
		{
		}
	}
}
