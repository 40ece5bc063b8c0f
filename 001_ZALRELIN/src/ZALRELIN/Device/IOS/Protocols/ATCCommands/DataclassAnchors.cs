/*
 * Holds one anchor string per data class; ReadyForSync carries it.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
	internal class DataclassAnchors
	{
		public string Book;

		public string Data;

		public string Media;

		public string Photo;

		public string Ringtone;

		public string VoiceMemo;
	}
}
