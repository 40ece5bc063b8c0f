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

    /// <summary>An engine object as its IUnknown.</summary>
    public interface NMR
    {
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
        public int I;
        public int Z;
        public int DL;
        public int LL;
    }
}
