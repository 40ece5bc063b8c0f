
/*
 * An AFCFileService subclass that only binds its base to AMDevice.CrashLogSysPath.
 */
namespace ZALRELIN.Device.IOS.Protocols {
	public class CrashReportCopyMobileService : AFCFileService {
		public CrashReportCopyMobileService(AMDevice device) : base(device, AMDevice.CrashLogSysPath) { }
	}
}
