/*
 * Params payload bundling the DataclassAnchors strings and the DeviceInfo record.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
	internal class ReadyForSync : Params
	{
		public DataclassAnchors DataclassAnchors;

		public DeviceInfo DeviceInfo;
	}
}
