namespace A
{
    using System.IO;

    /// <summary>
    /// The header that starts every chunk of a resource table or binary XML file: type, header
    /// size and whole size (little-endian), with the position where the chunk starts.
    /// </summary>
    public class LF
    {
        public const short StringPool = 0x0001;
        public const short Table = 0x0002;
        public const short Xml = 0x0003;
        public const short XmlStartNamespace = 0x0100;
        public const short XmlEndNamespace = 0x0101;
        public const short XmlStartElement = 0x0102;
        public const short XmlEndElement = 0x0103;
        public const short XmlText = 0x0104;
        public const short XmlResourceMap = 0x0180;
        public const short TablePackage = 0x0200;
        public const short TableType = 0x0201;
        public const short TableTypeSpec = 0x0202;

        public short Type;
        public short HeaderSize;
        public int Size;
        public long Start;

        internal static LF I(KF reader, Stream stream)
        {
            LF header = new LF();
            header.Start = stream.Position;
            header.Type = reader.es();
            header.HeaderSize = reader.es();
            header.Size = reader.et();
            return header;
        }

        public long End
        {
            get { return this.Start + this.Size; }
        }
    }
}
