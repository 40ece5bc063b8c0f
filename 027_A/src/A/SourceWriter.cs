using System;
using System.IO;
using System.Text;
using A;

namespace A
{
    /// <summary>
    /// Defines a binary writer with methods for writing primitives such as Double and Int32.
    /// </summary>
    public class SourceWriter : System.IDisposable
    {
        /// <summary>
        /// The base BinaryWriter object.
        /// </summary>
        private System.IO.BinaryWriter writer;

        /// <summary>
        /// A constructor of SourceWriter with a Stream object.
        /// </summary>
        /// <param name="s">An output stream.</param>
        public SourceWriter(Stream s)
        {
            // The BinaryWriter takes over s, so Close and Dispose close the stream too. Characters
            // and strings are written as UTF-8 unless an encoding is given.
            writer = new System.IO.BinaryWriter(s);
        }

        /// <summary>
        /// A constructor of SourceWriter with a Stream and Encoding object.
        /// </summary>
        /// <param name="s">An output stream.</param>
        /// <param name="e">The character encoding.</param>
        public SourceWriter(Stream s, Encoding e)
        {
            writer = new System.IO.BinaryWriter(s, e);
        }

        /// <summary>
        /// IDisposableの実装
        /// </summary>
        public void Dispose()
        {
            // Both paths end in writer.Close, which also flushes.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the SourceWriter object.
        /// </summary>
        public virtual void Close()
        {
            writer.Close();
        }


        /// <summary>
        /// オブジェクトに使用中のリソースを解放させます。
        /// </summary>
        /// <param name="disposing">マネージリソース、アンマネージリソースともに解放を行うかのパラメータ。パブリックではないのであまり意味がない気がするが、継承して使用する際はパラメータを見ることにしているためおいてある。</param>
        protected virtual void Dispose(bool disposing)
        {
            writer.Close();
        }


        /// <summary>
        /// Clears all buffers for the current writer and causes any
        /// buffered data to be written to the underlying device.
        /// </summary>
        public virtual void flush()
        {
            // Data reaches the stream only after a flush, Close or Dispose.
            writer.Flush();
        }


        /// <summary>
        /// Sets the SourceWriter writing position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the origin parameter.</param>
        /// <param name="origin">A SeekOrigin indicating the reference point used to obtain the new position.</param>
        /// <returns>The position within the current stream.</returns>
        public virtual long seek(int offset, System.IO.SeekOrigin origin)
        {
            // offset is an int, so one call moves at most about 2 GB either way. The new position
            // is returned, and a stream that cannot seek throws.
            return writer.Seek(offset, origin);
        }


        //Write(Boolean)	Writes a one-byte Boolean value to the current stream, with 0 representing false and 1 representing true.
        /// <summary>
        /// Writes Boolean value and advances stream position by
        /// appropriate bytes.
        /// </summary>
        public virtual void write(bool v)
        {
            writer.Write(v);
        }


        //Write(Byte)	Writes an unsigned byte to the current stream and advances the stream position by one byte.
        /// <summary>
        /// Writes unsigned byte and advances stream position by one byte
        /// </summary>
        public virtual void write(byte v)
        {
            writer.Write(v);
        }


        //Write(Byte[])	Writes a byte array to the underlying stream.
        /// <summary>
        /// Writes the unsigned byte array.
        /// </summary>
        public virtual void write(byte[] v)
        {
            // The bytes are written without a length prefix, so a reader must know the count, for
            // example through readBytes(count). Null throws ArgumentNullException.
            writer.Write(v);
        }


        //Write(Char[])	Writes a character array to the current stream and advances the current position of the stream in accordance with the Encoding used and the specific characters being written to the stream.
        /// <summary>
        /// Writes the characters array.
        /// </summary>
        public virtual void write(char[] v)
        {
            // Each character takes as many bytes as the writer's encoding needs, and no count is
            // written.
            writer.Write(v);
        }


        //Write(SByte)	Writes a signed byte to the current stream and advances the stream position by one byte.
        /// <summary>
        /// Writes the signed byte.
        /// </summary>
        public virtual void write(sbyte v)
        {
            writer.Write(v);
        }


        //Write(Char)	Writes a character to the current stream and advances the current position of the stream in accordance with the Encoding used and the specific characters being written to the stream.
        /// <summary>
        /// Writes the 16-bit character.
        /// </summary>
        public virtual void write(char v)
        {
            writer.Write(v);
        }


        //Write(Single)	Writes a four-byte floating-point value to the current stream and advances the stream position by four bytes.
        /// <summary>
        /// Writes the float value.
        /// </summary>
        public virtual void write(float v)
        {
            // The value passes through JYN.VW first, so the Write overload that runs, and the
            // number of bytes written, follow from the type that call returns. readSingle reads
            // back exactly 4 bytes.
            writer.Write(JYN.VW(v));
        }


        //Write(Double)	Writes an eight-byte floating-point value to the current stream and advances the stream position by eight bytes.
        /// <summary>
        /// Writes the double value.
        /// </summary>
        public virtual void write(double v)
        {
            writer.Write(JYN.OW(v));
        }


        //Write(Int16)	Writes a two-byte signed integer to the current stream and advances the stream position by two bytes.
        /// <summary>
        /// Writes the signed short integer.
        /// </summary>
        public virtual void write(Int16 v)
        {
            // Same pattern as write(float): the byte count follows from what JYN.LW returns, and
            // readInt16 expects 2 bytes.
            writer.Write(JYN.LW(v));
        }


        //Write(Int32)	Writes a four-byte signed integer to the current stream and advances the stream position by four bytes.
        /// <summary>
        /// Writes the signed integer.
        /// </summary>
        public virtual void write(Int32 v)
        {
            // readInt32 expects 4 bytes back.
            writer.Write(JYN.DW(v));
        }


        //Write(Int64)	Writes an eight-byte signed integer to the current stream and advances the stream position by eight bytes.
        /// <summary>
        /// Writes the singed long integer.
        /// </summary>
        public virtual void write(Int64 v)
        {
            // readInt64 expects 8 bytes back.
            writer.Write(JYN.UL(v));
        }


        //Write(String)	Writes a length-prefixed string to this stream in the current encoding of the BinaryWriter, and advances the current position of the stream in accordance with the encoding used and the specific characters being written to the stream.
        /// <summary>
        /// Writes the string value.
        /// </summary>
        public virtual void write(String v)
        {
            // The string is written after a 7-bit-encoded byte count, which matches
            // SourceReader.readString. Null throws ArgumentNullException.
            writer.Write(v);
        }


        //Write(UInt16)	Writes a two-byte unsigned integer to the current stream and advances the stream position by two bytes.
        /// <summary>
        /// Writes the unsigned short(16-bit) value.
        /// </summary>
        public virtual void write(UInt16 v)
        {
            // readUInt16 expects 2 bytes back.
            writer.Write(JYN.BW(v));
        }


        //Write(UInt32)	Writes a four-byte unsigned integer to the current stream and advances the stream position by four bytes.
        /// <summary>
        /// Writes the unsigned integer value.
        /// </summary>
        public virtual void write(UInt32 v)
        {
            // readUInt32 expects 4 bytes back.
            writer.Write(JYN.QW(v));
        }


        //Write(UInt64)	Writes an eight-byte unsigned integer to the current stream and advances the stream position by eight bytes.
        /// <summary>
        /// Writes the unsigned long(64-bit) value.
        /// </summary>
        public virtual void write(UInt64 v)
        {
            // readUInt64 expects 8 bytes back.
            writer.Write(JYN.WW(v));
        }


        //Write(Byte[], Int32, Int32)	Writes a region of a byte array to the current stream.
        /// <summary>
        /// Writes the unsigned byte array with the length.
        /// </summary>
        public virtual void write(byte[] v, int offset, int length)
        {
            // offset and length must lie within v, or BinaryWriter throws.
            writer.Write(v, offset, length);
        }


        //Write(Char[], Int32, Int32)	Writes a region of a character array to the current stream and advances the current position of the stream in accordance with the Encoding used and the specific characters being written to the stream.
        /// <summary>
        /// Writes the characer array with the length.
        /// </summary>
        public virtual void write(char[] v, int offset, int length)
        {
            writer.Write(v, offset, length);
        }


        /// <summary>
        /// Gets base stream of SourceWriter for processing other codes
        /// which is programmed by .NET Framework.
        /// </summary>
        /// <returns>base stream of SourceWriter object.</returns>
        public virtual Stream Stream
        {
            get
            {
                // Writing to this stream directly skips any bytes the writer still holds, so flush
                // first.
                return writer.BaseStream;
            }
        }
    }
}
