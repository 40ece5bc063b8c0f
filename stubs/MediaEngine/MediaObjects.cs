// Stands in for the media engine's COM interop declarations (a native engine these machines
// lack) that 030_A's stream descriptions, image buffers and encoders use: a media stream and its
// video/audio/sub-picture formats, image buffers and their bitmap header, the encoder object and
// its setting interfaces, the graph state. Only the members the files call; the engine is not
// rebuilt. Enum members named by the obfuscator's order (I, Z, DL, LL, WL, QL...) take that
// order's values.
namespace A
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>A stream of an opened media file.</summary>
    public interface XMR
    {
        /// <summary>Kind of stream.</summary>
        YHR I();

        /// <summary>Stream id.</summary>
        int Z();

        /// <summary>FourCC of its codec.</summary>
        uint DL();

        /// <summary>Codec name.</summary>
        string WL();

        /// <summary>Codec description.</summary>
        string QL();

        /// <summary>Bitrate.</summary>
        int VL();

        /// <summary>Length in seconds.</summary>
        double BL();

        /// <summary>Language.</summary>
        string FL();

        /// <summary>Its video format (DZR) in native memory.</summary>
        IntPtr PL();

        /// <summary>Its audio format (CHR) in native memory.</summary>
        IntPtr OL();
    }

    /// <summary>Kind of a media stream.</summary>
    public enum YHR
    {
        DL = 2,
        LL = 3,
        WL = 4,
        QL = 5,
    }

    /// <summary>Format of a video stream.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DZR
    {
        /// <summary>Width.</summary>
        public int I;
        /// <summary>Height.</summary>
        public int Z;
        /// <summary>Frame count.</summary>
        public int DL;
        /// <summary>Aspect ratio, x part.</summary>
        public int LL;
        /// <summary>Aspect ratio, y part.</summary>
        public int WL;
        /// <summary>Bits per pixel.</summary>
        public int QL;
        /// <summary>Frames per second.</summary>
        public double gv;
        /// <summary>Compression FourCC.</summary>
        public uint gw;
        /// <summary>Capability flags.</summary>
        public GHR gx;
    }

    /// <summary>Format of an audio stream.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CHR
    {
        /// <summary>Sample rate.</summary>
        public int I;
        /// <summary>Channels.</summary>
        public int Z;
        /// <summary>Bits per sample.</summary>
        public int DL;
        /// <summary>Bytes per second.</summary>
        public int LL;
        /// <summary>Capability flags.</summary>
        public GHR gr;
    }

    /// <summary>A sub-picture (subtitle) stream.</summary>
    public interface EIR
    {
        KHR I();

        int Z();

        uint DL();

        /// <summary>Codec name.</summary>
        string WL();

        /// <summary>Language.</summary>
        string LL();
    }

    /// <summary>State of a media graph.</summary>
    public enum XAR
    {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 3,
        WL = 4,
    }

    /// <summary>An image buffer the engine reads: a bitmap header and bottom-up pixel rows.</summary>
    public interface HMR
    {
        /// <summary>Width.</summary>
        int GL();

        /// <summary>Height.</summary>
        int YL();

        /// <summary>Bits per pixel.</summary>
        int EL();

        /// <summary>Size of the pixel data in bytes.</summary>
        int KL();

        /// <summary>Bytes per row.</summary>
        int FL();

        /// <summary>The bitmap header in native memory.</summary>
        IntPtr UL();

        /// <summary>The pixel data in native memory.</summary>
        IntPtr DW();

        /// <summary>Size of the bitmap header.</summary>
        int LW();
    }

    /// <summary>An image as plain values.</summary>
    public interface ONR
    {
        int Width { get; }
        int Height { get; }
        int Stride { get; }
        int PixelFormat { get; }
        int Reserved { get; }
        byte[] Bits { get; }
    }

    /// <summary>A bitmap header (BITMAPINFOHEADER).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IZR
    {
        /// <summary>Size of the header.</summary>
        public int id;
        /// <summary>Width.</summary>
        public int Z;
        /// <summary>Height; positive for bottom-up rows.</summary>
        public int DL;
        /// <summary>Planes.</summary>
        public short LL;
        /// <summary>Bits per pixel.</summary>
        public short ig;
        /// <summary>Compression.</summary>
        public int I;
        /// <summary>Size of the pixel data.</summary>
        public int WL;
        public int QL;
        public int BL;
        public int VL;
        public int OL;

        /// <summary>An uncompressed bottom-up header; rows are padded to 4 bytes.</summary>
        public IZR(int width, int height, int bitCount)
        {
            this.id = Marshal.SizeOf(typeof(IZR));
            this.Z = width;
            this.DL = height;
            this.LL = 1;
            this.ig = (short)bitCount;
            this.I = 0;
            this.WL = (width * bitCount + 31) / 32 * 4 * Math.Abs(height);
            this.QL = 0;
            this.BL = 0;
            this.VL = 0;
            this.OL = 0;
        }
    }

    /// <summary>An engine object (a port) as its IUnknown, with the stream it carries.</summary>
    public interface NMR
    {
        XMR I();

        IntPtr DL();
    }

    /// <summary>An engine object that hands out a native interface pointer.</summary>
    public interface ZMR
    {
        IntPtr VL();
    }

    /// <summary>The audio encoder object: its input, output and setting interfaces.</summary>
    public interface NRR
    {
        void I(NMR value);

        NMR Z();

        ORR DL();

        PRR LL();

        SRR WL();

        XRR QL();
    }

    /// <summary>Audio encoder settings.</summary>
    public interface ORR
    {
        void I(int value);

        void DL(int value);
    }

    /// <summary>Audio encoder setting interface.</summary>
    public interface PRR
    {
    }

    /// <summary>Audio encoder setting interface.</summary>
    public interface SRR
    {
    }

    /// <summary>Audio encoder setting interface.</summary>
    public interface XRR
    {
    }

    /// <summary>An opened media file.</summary>
    public interface YIR
    {
        uint I();

        /// <summary>File name.</summary>
        string Z();

        /// <summary>Description.</summary>
        string DL();

        /// <summary>Length in seconds.</summary>
        double LL();

        /// <summary>Bitrate.</summary>
        int WL();

        /// <summary>Its programs.</summary>
        TIR QL();
    }

    /// <summary>The programs of an opened media file.</summary>
    public interface TIR
    {
        int I();

        AIR Z(int index);
    }

    /// <summary>A program of an opened media file.</summary>
    public interface AIR
    {
        int Z();

        double DL();

        int LL();

        /// <summary>Its video streams.</summary>
        int QL(out JIR streams);

        /// <summary>Its audio streams.</summary>
        int BL(out JIR streams);

        /// <summary>Its sub-picture streams.</summary>
        int VL(out JIR streams);
    }

    /// <summary>A list of streams of a program.</summary>
    public interface JIR
    {
        int I();

        XMR Z(int index);
    }

    /// <summary>Which streams of a source to take: size, program id, stream id, sub-picture id.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ETR
    {
        public int I;
        public int Z;
        public int DL;
        public int LL;
    }

    /// <summary>
    /// The Windows Media metadata editor the wrapper reads a file's attributes with when the
    /// engine gives none. The editor (a Windows library) is absent here: opening fails plainly.
    /// </summary>
    public class MGR : IDisposable
    {
        public MGR(string fileName)
        {
            throw new NotSupportedException("Windows Media metadata editor absent: " + fileName);
        }

        /// <summary>The attribute of that name as text.</summary>
        public string ln(string name)
        {
            throw new NotSupportedException();
        }

        /// <summary>The attribute of that name as bytes, with its text.</summary>
        public byte[] Z(string name, out string text)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A media source that hands out its output port.</summary>
    public interface BJR
    {
        NMR PL { get; }
    }

    /// <summary>A media file object (also the video encoder's settings): frame size, format, mode.</summary>
    public interface YRR
    {
        void I(int width, int height);

        void Z(out int width, out int height);

        void DL(DTR format);

        DTR LL();

        void WL(UAR mode);

        UAR QL();
    }

    /// <summary>An object a source port is attached to.</summary>
    public interface MMR
    {
        int I(NMR source);
    }

    /// <summary>An object that hands out its output port.</summary>
    public interface JMR
    {
        NMR I();
    }

    /// <summary>Frame format of a media file.</summary>
    public enum DTR
    {
        I = 0,
    }

    /// <summary>Frame mode (aspect) of a media file.</summary>
    public enum UAR
    {
        I = 0,
        LL = 3,
        WL = 4,
    }

    /// <summary>The window resource of a graph output.</summary>
    public interface UNR
    {
        IntPtr I();

        YZR Z();

        IntPtr DL();
    }

    /// <summary>A rectangle of an output window.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct YZR
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>The rectangle at (x, y) of that width and height.</summary>
        public static YZR I(int x, int y, int width, int height)
        {
            YZR rectangle;
            rectangle.Left = x;
            rectangle.Top = y;
            rectangle.Right = x + width;
            rectangle.Bottom = y + height;
            return rectangle;
        }
    }

    /// <summary>A media format descriptor; no caller reads a member, and I (null) is "none".</summary>
    public sealed class EHR
    {
        public static EHR I;
    }

    /// <summary>A sound source: its audio port.</summary>
    public interface VJR
    {
        NMR SL { get; }
    }

    /// <summary>A source of video and sound.</summary>
    public interface OJR : BJR, VJR
    {
    }

    /// <summary>The engine's source object: its video and audio ports (0 on success).</summary>
    public interface XIR
    {
        int I(out NMR port);

        int Z(out NMR port);
    }

    /// <summary>The engine's factory graph: opens media, sources and still views. A stream is
    /// passed as a COM stream object.</summary>
    public interface NIR
    {
        XIR I(string fileName, object stream, ETR video, ETR audio, FAR options);

        YIR Z(string fileName, object stream, FAR options);

        YIR DL(string fileName, object stream, FAR options);

        HMR LL(string fileName, object stream, ETR video, FAR options, double rate, bool enabled);
    }

    /// <summary>The graph's event callback: graph, parameter, event code, event data.</summary>
    public delegate int SIR(IntPtr graph, int parameter, IntPtr code, IntPtr data);

    /// <summary>Graph events.</summary>
    public enum PIR
    {
        /// <summary>Position changed; the data points at the position (double).</summary>
        I = 0,
        /// <summary>Completed.</summary>
        Z = 1,
    }

    /// <summary>Playback rate.</summary>
    public enum BIR
    {
        I = 0,
    }

    /// <summary>The playing graph.</summary>
    public interface DIR
    {
        /// <summary>Sets the video source port.</summary>
        void I(NMR port);

        /// <summary>Sets the sound port.</summary>
        void Z(NMR port);

        /// <summary>Duration in seconds.</summary>
        double DL();

        /// <summary>Play range.</summary>
        void LL(double start, double stop);

        /// <summary>Sets the event callback.</summary>
        void WL(SIR callback, IntPtr parameter);

        /// <summary>The output windows.</summary>
        LIR QL();

        /// <summary>Stop.</summary>
        void VL();

        /// <summary>Run.</summary>
        void OL();

        /// <summary>Pause.</summary>
        void PL(bool wait);

        /// <summary>Resume.</summary>
        void SL(bool wait);

        /// <summary>Seek.</summary>
        void XL(double position, bool fast);

        /// <summary>Step.</summary>
        void NL();

        /// <summary>Rate and direction.</summary>
        void HL(BIR rate, string direction);

        /// <summary>Mute.</summary>
        void TL(bool mute);
    }

    /// <summary>The output windows of a graph.</summary>
    public interface LIR
    {
        /// <summary>Adds a window for a source; the window resource.</summary>
        UNR I(IntPtr source, ref YZR bounds);

        int Z();

        /// <summary>The id of the window at an index.</summary>
        int DL(int index);

        UNR LL(int index);
    }

    /// <summary>
    /// The engine's sound filter around a sound source, with its volume. The engine is absent
    /// here: creating it fails plainly.
    /// </summary>
    public class GAR : IDisposable
    {
        public GAR(VJR source)
        {
            throw new NotSupportedException("media engine absent: no sound filter on this machine");
        }

        /// <summary>The sound source.</summary>
        public VJR AW { get; set; }

        /// <summary>
        /// Volume, 0-100. The callers name it AW as they name the source, which C# cannot hold
        /// twice; they use this name instead.
        /// </summary>
        public int Volume { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The engine's sound port around a sound filter. The engine is absent here: creating it
    /// fails plainly.
    /// </summary>
    public class HAR
    {
        public HAR(GAR filter)
        {
            throw new NotSupportedException("media engine absent: no sound port on this machine");
        }

        /// <summary>The filter.</summary>
        public GAR AW { get; set; }

        /// <summary>Channel count.</summary>
        public int TW { get; set; }

        /// <summary>The port object.</summary>
        public NMR SL { get; set; }
    }

    /// <summary>The conversion graph: its source, output and encoder objects and its run state.</summary>
    public interface XNR
    {
        /// <summary>Resets the graph.</summary>
        void Z();

        void LL(NTR mode);

        /// <summary>Sets the event callback.</summary>
        void WL(JNR callback, IntPtr parameter);

        /// <summary>Builds the graph after the sources are added.</summary>
        void NL();

        /// <summary>Connects the streams.</summary>
        void SL();

        /// <summary>The encoder configuration port of an output stream.</summary>
        NMR ZL(int index);

        /// <summary>Sets the encoder output of a stream.</summary>
        void OL(int index, NMR encoder);

        /// <summary>The renderer of a stream.</summary>
        RMR GL(int index);

        /// <summary>Sets the renderer of a stream.</summary>
        void PL(int index, RMR renderer);

        /// <summary>Prepares the run.</summary>
        void VL();

        /// <summary>Runs; 0 on success.</summary>
        int JL();

        int AL();

        int TL();

        int HL();

        /// <summary>The source collection.</summary>
        TNR DW();

        /// <summary>The output (muxer) settings.</summary>
        NNR LW();
    }

    /// <summary>The sources of a conversion graph.</summary>
    public interface TNR
    {
        void I(YTR mode);

        /// <summary>Adds a source (a file, or a COM stream object); the source handle.</summary>
        IntPtr Z(string fileName, object stream, FAR format, GTR info);

        /// <summary>The opened media of a source.</summary>
        YIR WL(IntPtr source);

        /// <summary>Selects a stream of a source for an output stream index.</summary>
        void SL(IntPtr source, int stream, bool exclusive, int index);
    }

    /// <summary>The output (muxer) settings of a conversion graph.</summary>
    public interface NNR
    {
        void I(uint flags);

        /// <summary>Output directory.</summary>
        void BL(string directory);

        /// <summary>Output file name.</summary>
        void OL(string fileName);

        /// <summary>Output as a COM storage object.</summary>
        void VL(object storage);

        /// <summary>Profile of an output stream.</summary>
        void LL(int index, ref NHR profile, IntPtr reserved);

        /// <summary>Aspect ratio of an output stream.</summary>
        void WL(int index, int x, int y);

        /// <summary>Range start by index.</summary>
        void PL(uint index);

        /// <summary>Range start by time (ms).</summary>
        void SL(uint milliseconds);

        int XL();

        string NL(int index);
    }

    /// <summary>Graph mode.</summary>
    public enum NTR
    {
        I = 0,
        Z = 1,
    }

    /// <summary>Source mode.</summary>
    public enum YTR
    {
        I = 0,
        Z = 1,
    }

    /// <summary>How a range is selected.</summary>
    public enum KTR
    {
        I = 0,
        Z = 1,
        DL = 2,
    }

    /// <summary>Extra information about a source; no caller reads a member.</summary>
    public class GTR
    {
    }

    /// <summary>A renderer of a conversion graph.</summary>
    public interface RMR
    {
    }

    /// <summary>The conversion graph's event callback: code, time (100 ns), parameters.</summary>
    public delegate int JNR(ANR code, long time, IntPtr parameter1, IntPtr parameter2);

    /// <summary>Conversion graph events.</summary>
    public enum ANR
    {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 3,
        WL = 4,
        QL = 5,
        BL = 6,
        VL = 7,
        OL = 8,
        PL = 9,
        SL = 10,
        XL = 11,
    }

    /// <summary>An option of a profile that is on or off.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ProfileSwitch
    {
        [MarshalAs(UnmanagedType.Bool)]
        public bool ez;
    }

    /// <summary>The video part of a conversion profile.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VideoProfile
    {
        /// <summary>Width.</summary>
        public int fc;
        /// <summary>Height.</summary>
        public int Z;
        /// <summary>Frame format.</summary>
        public DTR fg;
        /// <summary>Frame mode (aspect).</summary>
        public UAR ff;
        /// <summary>Subtitles shown.</summary>
        public ProfileSwitch fm;
    }

    /// <summary>The audio part of a conversion profile.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AudioProfile
    {
        public int fn;
        public int Z;
        /// <summary>Subtitles shown.</summary>
        public ProfileSwitch fp;
    }

    /// <summary>A conversion profile.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NHR
    {
        public VideoProfile I;
        public AudioProfile fq;
        /// <summary>No video.</summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool fr;
        /// <summary>No audio.</summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool Z;
        /// <summary>Flags.</summary>
        public uint fs;
    }

    /// <summary>A subtitle media of a conversion; no caller reads a part of it.</summary>
    public struct MHR
    {
    }

    /// <summary>
    /// The engine's video encoder object: its input, settings, subtitles and output. The engine is
    /// absent here: creating it fails plainly.
    /// </summary>
    public class IGR
    {
        public IGR()
        {
            throw new NotSupportedException("media engine absent: no video encoder on this machine");
        }

        public void I(NMR input)
        {
        }

        public NMR I()
        {
            return null;
        }

        /// <summary>Its settings.</summary>
        public YRR lh()
        {
            return null;
        }

        /// <summary>Its subtitles.</summary>
        public KRR li()
        {
            return null;
        }
    }

    /// <summary>The subtitles of a video encoder.</summary>
    public interface KRR
    {
        /// <summary>Adds a subtitle file, read through a COM stream object.</summary>
        ERR Z(string fileName, object stream);
    }

    /// <summary>A subtitle of a video encoder.</summary>
    public interface ERR
    {
        /// <summary>Selects its stream.</summary>
        void DL(int stream);
    }
}
