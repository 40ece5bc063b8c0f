// Stands in for the media engine wrapper's stream description interfaces (the interface
// assembly of the native media engine, which these machines lack), with the members that 016,
// 020 and 030 use; 030's MediaStreamInfo, VideoStreamInfo, AudioStreamInfo and
// SubtitleStreamInfo implement them.
namespace A
{
    /// <summary>One stream of a media file.</summary>
    public interface TJR
    {
        int Id { get; }
        uint FourCC { get; }
        string CodecName { get; }
        string CodecDescription { get; }
        int Bitrate { get; }
        double Length { get; }
    }

    /// <summary>A video stream.</summary>
    public interface HJR : TJR
    {
        int Width { get; }
        int Height { get; }
        double FrameRate { get; }
        int TotalFrames { get; }
        int xratio { get; }
        int yratio { get; }
        uint Compression { get; }
        int BitsDepth { get; }
        GHR CapsFlag { get; }
    }

    /// <summary>An audio stream.</summary>
    public interface ZJR : TJR
    {
        int SampleRate { get; }
        int Channels { get; }
        int BitSperSample { get; }
        int ByteSperSecond { get; }
        GHR CapsFlag { get; }
    }

    /// <summary>A subtitle (sub-picture) stream.</summary>
    public interface GJR : TJR
    {
        KHR SubPicType { get; }
        string Language { get; }
    }

    /// <summary>Capability flags of a stream's format.</summary>
    [System.Flags]
    public enum GHR
    {
        I = 0,
    }

    /// <summary>Kind of a sub-picture stream.</summary>
    public enum KHR
    {
        I = 0,
        Z = 1,
        DL = 2,
    }
}
