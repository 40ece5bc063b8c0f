using System.IO;

namespace A
{
    /// <summary>
    /// A readable source over an open FileStream: its name and path are the file's.
    /// </summary>
    public class TDN : ADN
    {
        public TDN(FileStream stream, bool ownsStream) : base(stream, ownsStream, stream.Name) { }
    }
}
