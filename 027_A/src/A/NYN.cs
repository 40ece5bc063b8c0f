using System.IO;
using System.Text;

namespace A
{
    /// <summary>
    /// The big-endian reader under the name the backup database reader calls; BigEndianReader
    /// is its readable copy and does the work. AL = ReadUInt16, DL = Read into a buffer.
    /// </summary>
    public class NYN : BigEndianReader
    {
        public NYN(Stream input, Encoding encoding)
            : base(input, encoding)
        {
        }

        public int AL() { return ReadUInt16(); }

        public int DL(byte[] buffer, int index, int count) { return Read(buffer, index, count); }
    }
}
