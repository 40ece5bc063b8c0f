using A;

namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// A file to create on the device has no parent folder there. Written from its caller (AFCFileRef.Open), a device I/O error as the readable
	/// copy's others are (012's DeviceInfoException).
	/// </summary>
	public class MobileDirectoryNotFoundException : DeviceInfoException
	{
		public MobileDirectoryNotFoundException(string message) : base(message) { }
	}
}
