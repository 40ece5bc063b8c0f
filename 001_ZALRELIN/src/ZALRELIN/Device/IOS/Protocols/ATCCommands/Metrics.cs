/*
 * Params payload holding a count plus physical and purgeable size totals.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
	internal class Metrics : Params
	{
		public int _Count;

		public long _PhysicalSize;

		public long _PurgeableSize;
	}
}
