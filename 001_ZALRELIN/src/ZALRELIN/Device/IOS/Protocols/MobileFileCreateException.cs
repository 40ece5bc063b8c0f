using A;

namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// AFC could not create a file on the device; the AFC error code is kept. Written from its caller (AFCFileRef.Open), a device I/O error as the readable
	/// copy's others are (012's DeviceInfoException).
	/// </summary>
	public class MobileFileCreateException : DeviceInfoException
	{
		public MobileFileCreateException(string message, int error) : base(message, error) { }
	}
}
