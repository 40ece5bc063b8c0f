/*
 * Describes one subtitle stream, built from an XMR or an EIR, or copied from another GJR. Every
 * constructor sets Bitrate to 0 and Length to 0.0. It doesn't derive from MediaStreamInfo, so it
 * repeats those fields with private setters.
 */
namespace A
{
    public class SubtitleStreamInfo : GJR
    {
        public SubtitleStreamInfo(XMR media)
        {
            Id = media.Z();

            FourCC = media.DL();
            // The codec name here comes from QL, which MediaStreamInfo uses for CodecDescription;
            // CodecDescription stays null in this constructor.
            CodecName = media.QL();
            Bitrate = 0;
            Length = 0.0;
            Language = media.FL();
            // YHR.WL maps to KHR.Z and YHR.QL to KHR.DL; any other value falls back to KHR.Z.
            switch (media.I())
            {
                case YHR.WL:
                    SubPicType = KHR.Z;
                    break;
                case YHR.QL:
                    SubPicType = KHR.DL;
                    break;
                default:
                    SubPicType = KHR.Z;
                    break;
            }
        }

        /// <summary>
        /// Takes SubPicType straight from the stream, and here too CodecDescription stays null.
        /// </summary>
        public SubtitleStreamInfo(EIR stream)
        {
            Id = stream.Z();
            FourCC = stream.DL();
            CodecName = stream.WL();
            Bitrate = 0;
            Length = 0.0;
            Language = stream.LL();
            SubPicType = stream.I();
        }

        public SubtitleStreamInfo(GJR source)
        {
            Id = source.Id;
            FourCC = source.FourCC;
            CodecName = source.CodecName;
            // Only the copy constructor carries CodecDescription over.
            CodecDescription = source.CodecDescription;
            Bitrate = 0;
            Length = 0.0;
            Language = source.Language;
            SubPicType = source.SubPicType;
        }

        public int Id { get; private set; }

        public uint FourCC { get; private set; }

        public string CodecName { get; private set; }

        public string CodecDescription { get; private set; }

        public int Bitrate { get; private set; }

        public double Length { get; private set; }

        public KHR SubPicType { get; private set; }

        public string Language { get; private set; }
    }
}
