// Stands in for the media engine's transcoder interop declarations (a native COM engine these
// machines lack): the transcoder's inputs, the audio output settings and the notify sink that
// 020's TranscodeTask uses. Only the members the files call. The transcoder itself, its output
// settings and their video properties are declared in 020_A/src/TranscoderEngine.cs, as their
// members are typed with the project's own profile enums (019_A), which this assembly cannot see.
namespace A
{
    /// <summary>The transcoder's inputs.</summary>
    public interface TranscoderInputs
    {
        /// <summary>Input count.</summary>
        int LL { get; }

        TVR get_WL(int index);

        /// <summary>Adds a file input starting at begin (seconds).</summary>
        TVR I(string path, FAR flags, double begin);

        /// <summary>Adds a stream input (a COM stream object) starting at begin (seconds).</summary>
        TVR I(string name, object stream, FAR flags, double begin);
    }

    /// <summary>One input of the transcoder.</summary>
    public interface TVR
    {
        /// <summary>Its first video stream's description, or null.</summary>
        HJR QL { get; }

        /// <summary>Its length in seconds.</summary>
        double WL { get; }
    }

    /// <summary>Audio encoder properties of the output.</summary>
    public interface CVR
    {
        uint FourCC { set; }
        int SampleRate { set; }
        int Bitrate { set; }
        int Channels { set; }
        bool UseVBR { set; }
        int MaxBitrate { set; }
        int BitsPerSample { set; }
    }

    /// <summary>The notify sink the transcoder calls: status, progress and total; a nonzero
    /// answer cancels.</summary>
    public interface YVR
    {
        int Z(LJR status, int progress, int total);
    }

    /// <summary>Aspect ratio of a video output.</summary>
    public struct BTR
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// Transcoder status. The readable names are the 020 transcoder's; 030's converter names the
    /// same values by position (I, Z, DL... is the obfuscator's order), and names three more.
    /// </summary>
    public enum LJR
    {
        Preparing = 0,
        Running = 1,
        Paused = 2,
        Stopped = 3,
        Failed = 4,
        Success = 5,
        Z = Running,
        DL = Paused,
        QL = Success,
        PL = 9,
        SL = 10,
        XL = 11,
    }

    /// <summary>How a media source is opened.</summary>
    public enum FAR
    {
        NonblockingMediaDetection = 0,
        WL = 4,
        // The flags 016's media probes give (CCV under the readable name RunningFlags, SLO): read
        // the WMA attributes, read the first video frame, hand the frame back as JPEG.
        ReadWMAAttributes = 1,
        ReadVideoFirstFrame = 2,
        FrameTypeJPEG = 8,
    }

}
