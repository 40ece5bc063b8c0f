using A;

namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// AFC refused a file handle: too many files open on the device. Written from its caller (AFCFileRef.Open), a device I/O error as the readable
	/// copy's others are (012's DeviceInfoException).
	/// </summary>
	public class MobileTooManyOpenFilesException : DeviceInfoException
	{
		public MobileTooManyOpenFilesException() : base("Too many files are open on the device.") { }
	}
}
