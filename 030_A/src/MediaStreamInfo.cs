/*
 * Describes the fields shared by every media stream: id, FourCC, codec name and description,
 * bitrate and length. They are filled either from an XMR's getters or copied from any TJR. The
 * setters are protected, so the audio and video subclasses can build on them.
 */
namespace A
{
    public class MediaStreamInfo : TJR
    {
        public MediaStreamInfo(XMR media)
        {
            Id = media.Z();

            FourCC = media.DL();
            CodecName = media.WL();
            CodecDescription = media.QL();
            Bitrate = media.VL();
            Length = media.BL();
        }

        /// <summary>
        /// Copies each value once, so later changes on the source are not seen here.
        /// </summary>
        public MediaStreamInfo(TJR source)
        {
            Id = source.Id;
            FourCC = source.FourCC;
            CodecName = source.CodecName;
            CodecDescription = source.CodecDescription;
            Bitrate = source.Bitrate;
            Length = source.Length;
        }

        public int Id { get; protected set; }

        public uint FourCC { get; protected set; }

        public string CodecName { get; protected set; }

        public string CodecDescription { get; protected set; }

        public int Bitrate { get; protected set; }

        public double Length { get; protected set; }
    }
}
