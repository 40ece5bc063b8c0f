/*
 * Wraps a BinaryWriter and mirrors BigEndianReader. Bytes, booleans, characters, strings and raw
 * buffers are written unchanged. Each multi-byte integer, float and double is first passed through
 * a JYN member, and the result is handed to whichever BinaryWriter overload matches its type. Seek
 * and Flush act directly on the wrapped writer, and Close or Dispose close it.
 */
namespace A
{
    using System;
    using System.IO;
    using System.Text;

    public class BigEndianWriter : IDisposable
    {
        /// <summary>
        /// The single wrapped writer; every method delegates to it, and no code replaces it after
        /// construction.
        /// </summary>
        private BinaryWriter writer;

        public BigEndianWriter(Stream output)
        {
            this.writer = new BinaryWriter(output);
        }

        public BigEndianWriter(Stream output, Encoding encoding)
        {
            this.writer = new BinaryWriter(output, encoding);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Close()
        {
            this.writer.Close();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Closes the wrapped writer regardless of disposing, so Dispose and Close behave the
            // same.
            this.writer.Close();
        }

        public virtual void Flush()
        {
            this.writer.Flush();
        }

        public virtual long Seek(int offset, SeekOrigin origin)
        {
            // Moves the base stream's position; because offset is an int, one call can move at
            // most about 2 GB from origin.
            return this.writer.Seek(offset, origin);
        }

        public virtual void Write(bool value)
        {
            this.writer.Write(value);
        }

        public virtual void Write(byte value)
        {
            this.writer.Write(value);
        }

        public virtual void Write(byte[] buffer)
        {
            this.writer.Write(buffer);
        }

        public virtual void Write(char[] chars)
        {
            this.writer.Write(chars);
        }

        public virtual void Write(sbyte value)
        {
            this.writer.Write(value);
        }

        public virtual void Write(char ch)
        {
            this.writer.Write(ch);
        }

        public virtual void Write(float value)
        {
            // The overload is chosen by the type that JYN.BL returns, so changing that return type
            // would change how many bytes are written.
            this.writer.Write(A.JYN.BL(value));
        }

        public virtual void Write(double value)
        {
            this.writer.Write(A.JYN.VL(value));
        }

        public virtual void Write(short value)
        {
            this.writer.Write(A.JYN.I(value));
        }

        public virtual void Write(int value)
        {
            this.writer.Write(A.JYN.Z(value));
        }

        public virtual void Write(long value)
        {
            this.writer.Write(A.JYN.DL(value));
        }

        public virtual void Write(string value)
        {
            // Strings are written with BinaryWriter's length prefix, which matches
            // BigEndianReader.ReadString.
            this.writer.Write(value);
        }

        public virtual void Write(ushort value)
        {
            this.writer.Write(A.JYN.LL(value));
        }

        public virtual void Write(uint value)
        {
            this.writer.Write(A.JYN.WL(value));
        }

        public virtual void Write(ulong value)
        {
            this.writer.Write(A.JYN.QL(value));
        }

        public virtual void Write(byte[] buffer, int index, int count)
        {
            // Writes count bytes starting at index, with no JYN step applied.
            this.writer.Write(buffer, index, count);
        }

        public virtual void Write(char[] chars, int index, int count)
        {
            this.writer.Write(chars, index, count);
        }

        public virtual Stream BaseStream =>
            this.writer.BaseStream;
    }
}
