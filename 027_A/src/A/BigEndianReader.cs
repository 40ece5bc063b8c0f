/*
 * Wraps a BinaryReader and exposes the same read calls. Single bytes, characters, booleans,
 * strings and raw buffers pass straight through. Every multi-byte integer read is passed through a
 * JYN member, and float and double reads go through BigEndianBitConverter. Each call consumes data
 * at the stream's current position, so values come back in the order they are requested. Closing
 * or disposing closes the wrapped reader and, with it, the underlying stream.
 */
namespace A
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    public class BigEndianReader : IDisposable
    {
        /// <summary>
        /// The single wrapped reader that every method delegates to; a constructor creates it and
        /// nothing replaces it.
        /// </summary>
        private BinaryReader reader;

        public BigEndianReader(Stream input)
        {
            this.reader = new BinaryReader(input);
        }

        /// <summary>
        /// The encoding governs only the character and string reads (PeekChar, Read into char[],
        /// ReadChar, ReadChars, ReadString); integer and floating-point reads do not use it.
        /// </summary>
        public BigEndianReader(Stream input, Encoding encoding)
        {
            this.reader = new BinaryReader(input, encoding);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Close()
        {
            this.reader.Close();
        }

        /// <summary>
        /// Closes the wrapped reader whether disposing is true or false, so Dispose and Close have
        /// the same effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            this.reader.Close();
        }

        public virtual int PeekChar()
        {
            return this.reader.PeekChar();
        }

        public virtual int Read()
        {
            return this.reader.Read();
        }

        public virtual int Read(byte[] buffer, int index, int count)
        {
            return this.reader.Read(buffer, index, count);
        }

        public virtual int Read(char[] buffer, int index, int count)
        {
            return this.reader.Read(buffer, index, count);
        }

        public virtual bool ReadBoolean()
        {
            return this.reader.ReadBoolean();
        }

        public virtual byte ReadByte()
        {
            return this.reader.ReadByte();
        }

        public virtual byte[] ReadBytes(int count)
        {
            return this.reader.ReadBytes(count);
        }

        public virtual char ReadChar()
        {
            return this.reader.ReadChar();
        }

        public virtual char[] ReadChars(int count)
        {
            return this.reader.ReadChars(count);
        }

        public virtual float ReadSingle()
        {
            // Marshal.SizeOf(float) is 4, so exactly four bytes are taken; if the stream ends
            // early, ReadBytes returns a shorter array and the conversion throws instead of
            // returning a partial value.
            byte[] buffer = this.reader.ReadBytes(Marshal.SizeOf(typeof(float)));
            return BigEndianBitConverter.ToSingle(buffer, 0);
        }

        public virtual double ReadDouble()
        {
            // Same pattern with eight bytes for a double.
            byte[] buffer = this.reader.ReadBytes(Marshal.SizeOf(typeof(double)));
            return BigEndianBitConverter.ToDouble(buffer, 0);
        }

        public virtual short ReadInt16()
        {
            // BinaryReader reads the value in its own little-endian order, and the result is
            // passed through JYN.SL before being returned. The other integer reads follow the same
            // pattern, each with its own JYN member.
            return A.JYN.SL(this.reader.ReadInt16());
        }

        public virtual int ReadInt32()
        {
            return A.JYN.PL(this.reader.ReadInt32());
        }

        public virtual long ReadInt64()
        {
            return A.JYN.OL(this.reader.ReadInt64());
        }

        public virtual sbyte ReadSByte()
        {
            return this.reader.ReadSByte();
        }

        public virtual string ReadString()
        {
            // Strings keep BinaryReader's length-prefixed format and are not routed through any
            // JYN member.
            return this.reader.ReadString();
        }

        public virtual ushort ReadUInt16()
        {
            return A.JYN.IL(this.reader.ReadUInt16());
        }

        public virtual uint ReadUInt32()
        {
            return A.JYN.NL(this.reader.ReadUInt32());
        }

        public virtual ulong ReadUInt64()
        {
            return A.JYN.XL(this.reader.ReadUInt64());
        }

        public virtual Stream BaseStream =>
            this.reader.BaseStream;
    }
}
