// Stands in for the media engine wrapper's description interfaces (the interface assembly of the
// native media engine, which these machines lack), with the members that 016, 020 and 030 use:
// media information, its metadata, programs, stream lists and streams; 030's MediaInfo,
// ProgramInfo, the stream collections and the stream infos implement them.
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

    /// <summary>What is known of a media file.</summary>
    public interface XJR
    {
        uint FourCC { get; }
        string FileName { get; }
        string Description { get; }
        int Bitrate { get; }
        double Length { get; }

        /// <summary>Its programs.</summary>
        NJR OL { get; }

        /// <summary>Title.</summary>
        string XL { get; }

        /// <summary>Author.</summary>
        string NL { get; }

        /// <summary>Copyright.</summary>
        string JL { get; }

        /// <summary>Comment.</summary>
        string IL { get; }

        /// <summary>Rating.</summary>
        string TL { get; }

        /// <summary>Created.</summary>
        string AL { get; }

        /// <summary>Updated.</summary>
        string HL { get; }
    }

    /// <summary>The metadata of a media file.</summary>
    public interface HIR
    {
        /// <summary>Author.</summary>
        string I();

        /// <summary>Title.</summary>
        string Z();

        /// <summary>Copyright.</summary>
        string DL();

        /// <summary>Comment.</summary>
        string LL();

        /// <summary>Rating.</summary>
        string WL();

        /// <summary>Created.</summary>
        string QL();

        /// <summary>Updated.</summary>
        string BL();

        /// <summary>Time stamp.</summary>
        RTR VL();
    }

    /// <summary>A media file's time stamp; no caller reads a part of it.</summary>
    public struct RTR
    {
    }

    /// <summary>The programs of a media file.</summary>
    public interface NJR
    {
        int I { get; }

        IJR this[int index] { get; }
    }

    /// <summary>One program: its streams by kind.</summary>
    public interface IJR
    {
        int ID { get; }
        double Length { get; }
        int Bitrate { get; }
        MJR VideoStreams { get; }
        JJR AudioStreams { get; }
        AJR SubPicStreams { get; }
    }

    /// <summary>A list of streams of any kind.</summary>
    public interface RJR
    {
        int I { get; }

        TJR this[int index] { get; }
    }

    /// <summary>The video streams of a program.</summary>
    public interface MJR
    {
        int I { get; }

        HJR this[int index] { get; }
    }

    /// <summary>The audio streams of a program.</summary>
    public interface JJR
    {
        int I { get; }

        ZJR this[int index] { get; }
    }

    /// <summary>The sub-picture streams of a program.</summary>
    public interface AJR
    {
        int I { get; }

        GJR this[int index] { get; }
    }
}
