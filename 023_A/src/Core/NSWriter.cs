using System.IO;
using System.Text;
using A;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// The big-endian writer of the binary property-list format: A.BigEndianWriter under the name
    /// that Core.SerializerEx calls.
    /// </summary>
    internal class NSWriter : BigEndianWriter
    {
        public NSWriter(Stream output, Encoding encoding) : base(output, encoding)
        {
        }

        public void WriteValue(byte value) { Write(value); }
        public void WriteValue(short value) { Write(value); }
        public void WriteValue(ushort value) { Write(value); }
        public void WriteValue(int value) { Write(value); }
        public void WriteValue(uint value) { Write(value); }
        public void WriteValue(long value) { Write(value); }
        public void WriteValue(ulong value) { Write(value); }
        public void WriteValue(float value) { Write(value); }
        public void WriteValue(double value) { Write(value); }
        public void WriteValue(byte[] value) { Write(value); }
    }
}
