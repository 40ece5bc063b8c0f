using A;

namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// AFC refused a write: the device is full. Written from its caller (AFCFileRef.Open; RestoreTask gives the device's text and code), a device I/O error as the readable
	/// copy's others are (012's DeviceInfoException).
	/// </summary>
	public class MobileNotEnoughSpaceException : DeviceInfoException
	{
		public MobileNotEnoughSpaceException() : base("Not enough space on the device.") { }

		/// <summary>RestoreTask's form: the device's error text and code.</summary>
		public MobileNotEnoughSpaceException(string message, int error) : base(message, error) { }
	}
}
