/*
 * Groups one Metrics entry per media kind; unlike AssetMetrics it is not a Params.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
	internal class MediaMetrics
	{
		public Metrics Audiobook;

		public Metrics Movie;

		public Metrics Music;

		public Metrics MusicVideo;

		public Metrics Podcast;

		public Metrics TVEpisode;

		public Metrics iTunesU;

		public Metrics HomeVideo;
	}
}
