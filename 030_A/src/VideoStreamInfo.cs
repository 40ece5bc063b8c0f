/*
 * Adds video properties to the common stream fields: size, frame rate, frame count, xratio and
 * yratio, compression, bit depth and caps flag. They are read from a DZR record, such as the one
 * MediaGraph.VideoFormat returns, together with an XMR, or copied from any HJR. All of them are
 * fixed after construction.
 */
namespace A
{
    public class VideoStreamInfo : MediaStreamInfo, HJR
    {
        public VideoStreamInfo(XMR media, DZR format) : base(media)
        {
            Width = format.I;
            Height = format.Z;
            FrameRate = format.gv;
            TotalFrames = format.DL;
            xratio = format.LL;
            yratio = format.WL;
            Compression = format.gw;
            BitsDepth = format.QL;
            CapsFlag = format.gx;
        }

        /// <summary>
        /// Copies every video and common value once from the HJR, so later changes on the source
        /// are not seen here.
        /// </summary>
        public VideoStreamInfo(HJR source) : base(source)
        {
            Width = source.Width;
            Height = source.Height;
            FrameRate = source.FrameRate;
            TotalFrames = source.TotalFrames;
            xratio = source.xratio;
            yratio = source.yratio;
            Compression = source.Compression;
            BitsDepth = source.BitsDepth;
            CapsFlag = source.CapsFlag;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public double FrameRate { get; private set; }

        public int TotalFrames { get; private set; }

        public int xratio { get; private set; }

        public int yratio { get; private set; }

        public uint Compression { get; private set; }

        public int BitsDepth { get; private set; }

        public GHR CapsFlag { get; private set; }
    }
}
