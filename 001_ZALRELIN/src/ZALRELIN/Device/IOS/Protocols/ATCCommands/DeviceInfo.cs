/*
 * Holds a single byte array; ReadyForSync carries it as DeviceInfo.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
	internal class DeviceInfo
	{
		public byte[] Grappa;
	}
}
