/*
 * Holds the audio properties of one stream on top of the common stream fields. The values come
 * either from a CHR format record plus an XMR, or are copied from any ZJR. Its own setters are
 * private, so the values can't change after construction.
 */
namespace A
{
    public class AudioStreamInfo : MediaStreamInfo, ZJR
    {
        public AudioStreamInfo(XMR media, CHR format) : base(media)
        {
            SampleRate = format.I;
            Channels = format.Z;
            BitSperSample = format.DL;
            ByteSperSecond = format.LL;
            CapsFlag = format.gr;
        }

        /// <summary>
        /// Copies each value from the ZJR interface once, so later changes on the source are not
        /// seen here.
        /// </summary>
        public AudioStreamInfo(ZJR source) : base(source)
        {
            SampleRate = source.SampleRate;
            Channels = source.Channels;
            BitSperSample = source.BitSperSample;
            ByteSperSecond = source.ByteSperSecond;
            CapsFlag = source.CapsFlag;
        }

        public int SampleRate { get; private set; }

        public int Channels { get; private set; }

        public int BitSperSample { get; private set; }

        public int ByteSperSecond { get; private set; }

        public GHR CapsFlag { get; private set; }
    }
}
