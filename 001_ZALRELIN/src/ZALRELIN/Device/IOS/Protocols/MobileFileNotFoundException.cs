using A;

namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// A file to open on the device is not there. Written from its caller (AFCFileRef.Open), a device I/O error as the readable
	/// copy's others are (012's DeviceInfoException).
	/// </summary>
	public class MobileFileNotFoundException : DeviceInfoException
	{
		public MobileFileNotFoundException(string path) : base(string.Format("File not found on the device: {0}", path)) { }
	}
}
