/*
 * Defines the data shapes for command messages: AirCommand pairs a command name and a session
 * number with a parameter object, whose type must derive from Params. Metrics carries a count, a
 * physical size and a purgeable size. ReadyForSync carries per-class anchor strings and device
 * information.
 */
namespace ZALRELIN.Device.IOS.Protocols.ATCCommands
{
    /// <summary>
    /// The constraint limits Params to types derived from Params, so only Metrics, AssetMetrics and
    /// ReadyForSync qualify among these types.
    /// </summary>
    internal class AirCommand<T> where T : Params
    {
        public string Command;

        public T Params;

        public int Session;
    }

    internal abstract class Params
    {
    }

    /// <summary>
    /// Inherits the three size and count fields from Metrics, giving its own totals beside the
    /// per-category values. Media and Photo use nested types that are not Params.
    /// </summary>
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

    internal class PhotoMetrics
    {
        public Metrics CameraRoll;

        public Metrics Photo;
    }

    internal class Metrics : Params
    {
        public int _Count;

        public long _PhysicalSize;

        public long _PurgeableSize;
    }

    internal class ReadyForSync : Params
    {
        public DataclassAnchors DataclassAnchors;

        public DeviceInfo DeviceInfo;
    }

    /// <summary>
    /// Holds one anchor string per data class; there are fewer classes here than categories in
    /// AssetMetrics.
    /// </summary>
    internal class DataclassAnchors
    {
        public string Book;

        public string Data;

        public string Media;

        public string Photo;

        public string Ringtone;

        public string VoiceMemo;
    }

    internal class DeviceInfo
    {
        public byte[] Grappa;
    }
}
