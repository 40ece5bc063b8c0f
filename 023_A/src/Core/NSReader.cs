using System.IO;
using System.Text;
using A;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// The big-endian reader of the binary property-list format: A.BigEndianReader under the names
    /// that Core.BinarySerializer calls.
    /// </summary>
    internal class NSReader : BigEndianReader
    {
        public NSReader(Stream input, Encoding encoding) : base(input, encoding)
        {
        }

        public byte ReadUInt8() { return ReadByte(); }
        public short ReadInt16BE() { return ReadInt16(); }
        public int ReadInt32BE() { return ReadInt32(); }
        public long ReadInt64BE() { return ReadInt64(); }
        public float ReadSingleBE() { return ReadSingle(); }
        public double ReadDoubleBE() { return ReadDouble(); }
        public byte[] ReadByteArray(int count) { return ReadBytes(count); }

        /// <summary>
        /// Reads until count bytes are in buffer or the stream ends; returns how many were read.
        /// </summary>
        public int ReadInto(byte[] buffer, int offset, int count)
        {
            int total = 0;
            int n;
            while (total < count && (n = Read(buffer, offset + total, count - total)) > 0)
            {
                total += n;
            }
            return total;
        }
    }
}
