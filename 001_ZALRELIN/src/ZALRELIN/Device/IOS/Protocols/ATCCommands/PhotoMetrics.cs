/*
 * Splits photo metrics into camera-roll and photo entries; not a Params subtype.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
	internal class PhotoMetrics
	{
		public Metrics CameraRoll;

		public Metrics Photo;
	}
}
