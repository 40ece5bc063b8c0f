using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using A;

namespace A
{
    /// <summary>
    /// Defines a binary reader with methods for reading primitives such as Double and Int32.
    /// </summary>
    public class SourceReader : System.IDisposable
    {
        /// <summary>
        /// The base BinaryReader object.
        /// </summary>
        private System.IO.BinaryReader reader;

        /// <summary>
        /// A constructor of SourceReader with a Stream object.
        /// </summary>
        /// <param name="s">An input stream.</param>
        public SourceReader(Stream s)
        {
            // The BinaryReader takes over s, so Close and Dispose close the stream too. The
            // default encoding is UTF-8, and it governs readChar, readChars, readString, read()
            // and peekChar.
            reader = new System.IO.BinaryReader(s);
        }

        /// <summary>
        /// A constructor of SourceReader with a Stream and Encoding object.
        /// </summary>
        /// <param name="s">An input stream.</param>
        /// <param name="e">The character encoding.</param>
        public SourceReader(Stream s, Encoding e)
        {
            // e decides how many bytes each character read consumes.
            reader = new System.IO.BinaryReader(s, e);
        }

        /// <summary>
        /// IDisposableの実装
        /// </summary>
        public void Dispose()
        {
            // Both paths end in reader.Close. SuppressFinalize keeps the runtime from running a
            // finalizer that a derived class might declare.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the SourceReader object.
        /// </summary>
        public virtual void Close()
        {
            reader.Close();
        }


        /// <summary>
        /// オブジェクトに使用中のリソースを解放させます。
        /// </summary>
        /// <param name="disposing">マネージリソース、アンマネージリソースともに解放を行うかのパラメータ。パブリックではないのであまり意味がない気がするが、継承して使用する際はパラメータを見ることにしているためおいてある。</param>
        protected virtual void Dispose(bool disposing)
        {
            reader.Close();
        }


        /// <summary>
        /// Returns the next available character and does not advance
        /// the byte or character positions.
        ///</summary>
        /// <returns>The next available character, or if no more characters are available
        /// or the base stream does not support seeking, -1.</returns>
        public virtual int peekChar()
        {
            return reader.PeekChar();
        }


        /// <summary>
        /// Reads characters from the underlying stream and advances
        /// the current position of the stream.
        /// </summary>
        /// <returns>The next character from the SourceReader object.</returns>
        public virtual int read()
        {
            // Returns -1 at the end of the stream, so check the value before casting it to char.
            return reader.Read();
        }


        /// <summary>
        /// Reads data from the underlying stream, and stores the data
        /// in a byte array starting at the specified index.
        /// </summary>
        /// <param name="buffer">The array to store the data.</param>
        /// <param name="index">The starting point in the array where the data is to be stored.</param>
        /// <param name="count">How many bytes to read.</param>
        /// <returns>The number of bytes read into buffer, or zero if at the end of the stream.</returns>
        public virtual int read(byte[] buffer, int index, int count)
        {
            // Fewer than count bytes may come back before the end, so callers that need an exact
            // count must loop.
            return reader.Read(buffer, index, count);
        }


        /// <summary>
        /// Reads data from the underlying stream, and stores the data
        /// in a char array starting at the specified index.
        /// </summary>
        /// <param name="buffer">The array to store the data.</param>
        /// <param name="index">The starting point in the array where the data is to be stored.</param>
        /// <param name="count">How many characters to read.</param>
        /// <returns>The number of char read into buffer, or zero if at the end of the stream.</returns>
        public virtual int read(char[] buffer, int index, int count)
        {
            return reader.Read(buffer, index, count);
        }


        /// <summary>
        /// Reads Boolean value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current data of SourceReader object (true or not).</returns>
        public virtual bool readBoolean()
        {
            return reader.ReadBoolean();
        }


        /// <summary>
        /// Reads one byte and advances stream position by one byte.
        /// </summary>
        /// <returns>The byte value of SourceReader object.</returns>
        public virtual byte readByte()
        {
            return reader.ReadByte();
        }


        /// <summary>
        /// Reads n bytes and advances stream position by the bytes.
        /// </summary>
        /// <param name="count">number of bytes to read.</param>
        /// <returns>The byte array of SourceReader with the size of n.</returns>
        public virtual byte[] readBytes(int count)
        {
            // At the end of the stream a shorter array, possibly empty, is returned instead of an
            // exception.
            return reader.ReadBytes(count);
        }


        /// <summary>
        /// Reads character value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current character(16-bit) data of SourceReader object.</returns>
        public virtual char readChar()
        {
            return reader.ReadChar();
        }


        /// <summary>
        /// Reads n 16-bit characters and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <param name="count">number of 16-bit characters to read.</param>
        /// <returns>The character array with the size of n.</returns>
        public virtual char[] readChars(int count)
        {
            return reader.ReadChars(count);
        }


        /// <summary>
        /// Reads float value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current float data of SourceReader.</returns>
        public virtual float readSingle()
        {
            // Marshal.SizeOf gives 4 here. The bytes are decoded as little-endian on any machine.
            // When fewer than 4 remain, toFloat throws ArgumentException, not
            // EndOfStreamException.
            byte[] buffer = reader.ReadBytes(Marshal.SizeOf(typeof(float)));
            return EndianBitConverter.toFloat(buffer, 0);
        }


        /// <summary>
        /// Reads double value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current double data of SourceReader.</returns>
        public virtual double readDouble()
        {
            byte[] buffer = reader.ReadBytes(Marshal.SizeOf(typeof(double)));
            return EndianBitConverter.toDouble(buffer, 0);
        }


        /// <summary>
        /// Reads short value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current short(16-bit) data of SourceReader.</returns>
        public virtual Int16 readInt16()
        {
            // Unlike readSingle, this throws EndOfStreamException when fewer than 2 bytes remain.
            // The decoded value then goes through JYN.TL.
            return JYN.TL(reader.ReadInt16());
        }


        /// <summary>
        /// Reads int value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current int(32-bit) data of SourceReader.</returns>
        public virtual Int32 readInt32()
        {
            return JYN.HL(reader.ReadInt32());
        }


        /// <summary>
        /// Reads long value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current long(64-bit) value of SourceReader.</returns>
        public virtual Int64 readInt64()
        {
            return JYN.ZL(reader.ReadInt64());
        }


        /// <summary>
        /// Reads signed byte(8-bit) value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current signed byte data of SourceReader.</returns>
        public virtual SByte readSByte()
        {
            return reader.ReadSByte();
        }


        /// <summary>
        /// Reads the unicode string.
        /// </summary>
        /// <returns>The string read from the SourceReader.</returns>
        public virtual String readString()
        {
            // Expects the 7-bit-encoded length prefix that SourceWriter.write(String) produces,
            // read with the same encoding.
            return reader.ReadString();
        }


        /// <summary>
        /// Reads ushort(16-bit) value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current ushort(16-bit) data of SourceReader.</returns>
        public virtual UInt16 readUInt16()
        {
            return JYN.GL(reader.ReadUInt16());
        }


        /// <summary>
        /// Reads uint value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current uint value of SourceReader.</returns>
        public virtual UInt32 readUInt32()
        {
            return JYN.YL(reader.ReadUInt32());
        }


        /// <summary>
        /// Reads ulong value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        /// <returns>The current ulong(64-bit) data of SourceReader.</returns>
        public virtual UInt64 readUInt64()
        {
            return JYN.EL(reader.ReadUInt64());
        }


        /// <summary>
        /// Gets base stream of SourceReader for processing other codes
        /// which is programmed by .NET Framework.
        /// </summary>
        /// <returns>base stream of SourceReader object.</returns>
        public virtual Stream Stream
        {
            get
            {
                // This is the reader's own stream, so seeking or reading on it moves the position
                // this reader continues from.
                return reader.BaseStream;
            }
        }
    }
}
