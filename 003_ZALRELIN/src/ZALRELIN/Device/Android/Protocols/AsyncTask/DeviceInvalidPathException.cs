using A;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
	/// <summary>
	/// The phone refused the path a stream was opened on (the helper app's error 22,
	/// SyncStream.StreamError.InvalidArgument). Written from its caller (SyncStream.CreateException),
	/// a device I/O error as the other device errors are (012's DeviceInfoException).
	/// </summary>
	public class DeviceInvalidPathException : DeviceInfoException
	{
		public DeviceInvalidPathException()
			: base("The path on the device is not valid.", (int)SyncStream.StreamError.InvalidArgument)
		{
		}
	}
}
