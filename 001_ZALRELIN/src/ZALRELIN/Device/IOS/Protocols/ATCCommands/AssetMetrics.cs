/*
 * A Metrics record that also holds separate metrics for each asset category, with media and photo
 * breakdowns in their own types.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
	internal class AssetMetrics : Metrics
	{
		public Metrics Application;

		public Metrics Book;

		public Metrics Data;

		public MediaMetrics Media;

		public PhotoMetrics Photo;

		public Metrics Ringtone;

		public Metrics VoiceMemo;

		public Metrics Logs;

		public Metrics Proofing;

		public Metrics UserData;
	}
}
