namespace ZALRELIN.Device.IOS.Protocols
{
	/// <summary>
	/// The device's media sync (air traffic) service, which AMDevice starts and stops and whose
	/// messages are the ATC commands (ATCCommands). Written from AMDevice, its one caller, which
	/// uses only what Service gives (Start, Stop, Started).
	/// </summary>
	public class AirTrafficService : Service
	{
		public static readonly string ServiceName = "com.apple.atc";

		public AirTrafficService(AMDevice device)
			: base(device, AirTrafficService.ServiceName)
		{
		}
	}
}
