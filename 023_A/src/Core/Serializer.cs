/*
 * Reads and writes property-list tables in a binary format that starts with the text "bplist00",
 * and falls back to an XML reader when the input begins with "<?xml". BinarySerializer does all
 * its reading in its constructor: it loads the trailer and the offset table, then rebuilds the
 * object graph from the root id by following references, and Result holds the table that was read.
 * SerializerEx also does all its work in its constructor. Its Save writes the header, records the
 * tree depth-first and gives every object an id, then writes the offset table and the trailer. Ids
 * are indexes into the offset table, and each offset is counted from the position where the header
 * starts. X64Stream is a pass-through stream that runs Core.Utility.Scramble over the bytes it
 * reads and writes.
 */
using ZALRELIN.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Core;
using A;
using Atlas.Utility;
using MarkerType = A.ValueTag;
using DataTable = ZALRELIN.Serialization.NSPropertyList;

namespace Core {
    /// <summary>
    /// Wraps another stream and runs Core.Utility.Scramble, with a fixed argument of 32, over every
    /// byte range that passes through Read or Write. All other members forward to the inner stream
    /// unchanged.
    /// </summary>
    internal class X64Stream : Stream {
        private Stream stream;
        public X64Stream(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// The inner stream fills the caller's buffer first, and Scramble then runs over exactly
        /// that range.
        /// </summary>
        public override int Read(byte[] buffer, int index, int count)
        {
            int ret = stream.Read(buffer, index, count);
            // Only the bytes actually returned are processed, so a short read transforms just that
            // many bytes, and end of stream (0) leaves the buffer alone.
            if (ret > 0)
            {
                Core.Utility.Scramble(buffer, index, ret, 32);
            }
            return ret;
        }

        /// <summary>
        /// Scramble is given the caller's own buffer range before the bytes go to the inner stream.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            Core.Utility.Scramble(buffer, offset, count, 32);
            stream.Write(buffer, offset, count);
        }

        #region Stream proxy members
        /// <summary>
        /// Seeking, length and position are forwarded as they are, so positions on this wrapper
        /// match positions on the inner stream one to one.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            return stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            stream.SetLength(value);
        }

        public override bool CanRead
        {
            get { return stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return stream.CanSeek; }
        }

        public override bool CanTimeout
        {
            get { return stream.CanTimeout; }
        }

        public override bool CanWrite
        {
            get { return stream.CanWrite; }
        }

        public override void Close()
        {
            stream.Close();
        }

        public override void Flush()
        {
            stream.Flush();
        }

        public override long Position
        {
            get
            {
                return stream.Position;
            }
            set
            {
                stream.Position = value;
            }
        }

        public override long Length
        {
            get { return stream.Length; }
        }

        public override int ReadTimeout
        {
            get
            {
                return stream.ReadTimeout;
            }
            set
            {
                stream.ReadTimeout = value;
            }
        }

        public override int WriteTimeout
        {
            get
            {
                return stream.WriteTimeout;
            }
            set
            {
                stream.WriteTimeout = value;
            }
        }
        #endregion
    }


    /// <summary>
    /// Takes a string in its constructor and keeps nothing from it.
    /// </summary>
    internal class AssemblyInfoAttribute : Attribute { public AssemblyInfoAttribute(string str) { } }
    /// <summary>
    /// Parses a binary or XML property list when constructed. Top-level objects are found through
    /// an offset table indexed by object id, and arrays and dictionaries refer to their children by
    /// id.
    /// </summary>
    internal class BinarySerializer
    {
        /// <summary>
        /// Start position of each object, counted from baseOffset and indexed by object id. It is
        /// filled from the trailer's offset table and set to null once reading ends.
        /// </summary>
        private uint[] offsets;
        /// <summary>
        /// Width in bytes of each object reference stored inside arrays and dictionaries, taken
        /// from the trailer.
        /// </summary>
        private byte offsetSize;
        /// <summary>
        /// Stream position where the data started; every entry in offsets is added to it before
        /// seeking.
        /// </summary>
        private long baseOffset;
        private NSReader r;
        private DataTable dt;
        /// <summary>
        /// Ids of the objects currently being decoded along the path from the root. It is used to
        /// reject cycles.
        /// </summary>
        private HashSet<uint> pending = new HashSet<uint>();
        /// <summary>
        /// Opens the file itself, so closeInput is true and the file is closed after parsing.
        /// </summary>
        public BinarySerializer(string fileName) : this(File.OpenRead(fileName), true) { }

        public BinarySerializer(Stream s) : this(s, false) { }

        /// <summary>
        /// Epoch for binary dates: stored values are seconds counted from this UTC instant.
        /// </summary>
        static readonly System.DateTime ReferenceDateTime = new System.DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Parsing happens entirely in here. Whether it succeeds or throws, the reader is closed,
        /// the offset table is dropped, and the input is closed only when closeInput is set.
        /// </summary>
        public BinarySerializer(Stream s, bool closeInput)
        {

            // The input is wrapped and, if it is compressed, decompressed before the reader sees
            // it, so all later positions refer to the decoded bytes.
            r = new NSReader(CompressWrapperStream.GetDeflateStreamIfCompressed(StreamWrapper.Wrap(s, closeInput), closeInput), Encoding.Default);

            try
            {
                DeserializeInternal();
            }
            finally
            {
                // The offsets are needed only while parsing; Result keeps only the built table.
                offsets = null;
                if (r != null)
                {
                    r.Close();
                    r = null;
                }
                if (closeInput)
                    s.Close();
            }
        }

        /// <summary>
        /// Sets dt in one of three ways: an empty table for empty input, the XML reader's result,
        /// or the graph decoded from the binary layout.
        /// </summary>
        private void DeserializeInternal()
        {
            baseOffset = r.BaseStream.Position;
            // A zero-length stream is not an error; it yields an empty table.
            if (r.BaseStream.Length == 0)
            {
                dt = new DataTable();
            }
            else
            {
                // The first six characters are read through a separate StreamReader, which also
                // detects byte order marks, to decide between the binary and the XML format.
                char[] header = new char[6];
                CompressWrapperStream compressWrapper = CompressWrapperStream.GetDeflateStreamIfCompressed(r.BaseStream, false);
                StreamReader sr = new StreamReader(compressWrapper, true);
                int actualHeaderSize = sr.Read(header, 0, 6);
                sr.Close();
                string strHeader = new string(header, 0, actualHeaderSize);
                if (strHeader != @"bplist")
                {
                    if (strHeader.StartsWith(@"<?xml"))
                    {
                        // The XML parser needs the whole document, so the stream is rewound to
                        // baseOffset first.
                        r.BaseStream.Position = baseOffset;
                        this.dt = new VMX(r.BaseStream).g_;
                        return;
                    }
                    throw new InvalidDataException(@"input header is invalid");
                }
                // The two-byte version that follows the six-character magic must read "00".
                r.BaseStream.Position = 6L;
                string version = Encoding.UTF8.GetString(r.ReadByteArray(2));
                if (version != @"00")
                {
                    throw new InvalidDataException(string.Format(@"unsupported format version: {0}", version));
                }

                // The writer ends the file with a 32-byte trailer. Seeking 26 bytes back from the
                // end skips its six padding bytes and lands on the meaningful fields.
                r.BaseStream.Seek(-(6 + 20), SeekOrigin.End);
                byte[] packageHeader = r.ReadByteArray(26);
                // Trailer layout: byte 0 is the width of each offset-table entry, byte 1 is the
                // reference width, and then come three 8-byte fields: the object count, the root
                // id and the start of the offset table.
                int offsetDataSize = packageHeader[0];
                offsetSize = packageHeader[1];
                ulong offsetCount = Serializer.ReadUInt(packageHeader, 2);
                ulong mainDataOffset = Serializer.ReadUInt(packageHeader, 10);
                ulong moreInfoOffset = Serializer.ReadUInt(packageHeader, 18);

                // check for potential overflow, we can only handle (INT_MAX * dataSize) across CPU architectures
                if (offsetCount > Int32.MaxValue)
                {
                    throw new InvalidDataException(@"offsetCount must not be greater than 2147483647, it's too large for current implementation");
                }

                // The offset table is offsetCount entries of offsetDataSize bytes each; checked
                // arithmetic turns an overflow into an exception, and a table larger than the
                // whole stream is rejected before allocating.
                ulong dataRawSize = checked(offsetCount * (ulong)offsetDataSize);
                if (dataRawSize > (ulong)r.BaseStream.Length)
                    throw new FormatException(@"calculated data size mismatches with serialization data");

                byte[] dataRaw = new byte[(int)dataRawSize];
                r.BaseStream.Seek((long)moreInfoOffset, SeekOrigin.Begin);
                if(r.ReadInto( dataRaw, 0, dataRaw.Length ) != dataRaw.Length)
                    throw new FormatException(@"calculated data size mismatches with serialization data");

                // Entry i starts at byte i * offsetDataSize. For example, with 2-byte entries the
                // third entry is read from bytes 4 and 5 of dataRaw.
                this.offsets = new uint[(int)offsetCount];
                for (int i = 0; i < offsets.Length; i++)
                {
                    offsets[i] = Serializer.ReadUInt(dataRaw, (int)(i * offsetDataSize), offsetDataSize);
                }


                // The trailer's root field is an object id, not a byte position, so it goes
                // through the same id lookup as every child reference.
                this.dt = new DataTable( this.ReadObject( (uint)mainDataOffset ) );
            }
        }

        /// <summary>
        /// Resolves an object id to its data: checks the id against the offset table, seeks to
        /// baseOffset plus its recorded offset, and decodes the object found there.
        /// </summary>
        private object ReadObject(uint offset)
        {
            if (offset >= this.offsets.Length)
                throw new FormatException(@"object reference is out of range");
            // An id that is already being decoded higher up the chain means a reference back to an
            // ancestor, which would otherwise recurse forever. For example, array 1 containing id
            // 1 throws here.
            if (!pending.Add(offset))
                throw new FormatException(@"object graph contains a circular reference");
            try
            {
                r.BaseStream.Seek((long)this.baseOffset + this.offsets[offset], SeekOrigin.Begin);
                NSDataType type;
                return this.ReadObject(out type);
            }
            finally
            {
                // The id is removed once its subtree is finished, so the same object may still be
                // referenced from several unrelated places.
                pending.Remove(offset);
            }
        }

        /// <summary>
        /// Throws when a claimed length is negative or longer than the bytes left after the current
        /// position. Callers pass long values so that multiplied lengths cannot wrap around.
        /// </summary>
        private void CheckAvailable(long byteCount)
        {
            if (byteCount < 0 || byteCount > r.BaseStream.Length - r.BaseStream.Position)
                throw new FormatException(@"length exceeds the remaining serialization data");
        }

        /// <summary>
        /// Decodes one object at the current position. The high nibble of the marker byte selects
        /// the kind, and the low nibble is either the size or, for integers, reals and dates, the
        /// width class.
        /// </summary>
        private object ReadObject(out NSDataType type)
        {
            object o = null;
            byte headerByte = r.ReadUInt8();
            MarkerType upper = (MarkerType)(byte)(headerByte & 0xf0);
            int lower = (int)(headerByte & 0x0f);
            // A low nibble of 0x0F means the real size follows as a separate integer object. Its
            // marker must be an Int, and its own low nibble gives that integer's width. For
            // example, a string of 20 characters is stored as the string marker with 0x0F, then a
            // one-byte Int marker, then the value 20.
            if(lower == (int)0x0f)
            {
                // read more DataSize
                byte sizeHeader = r.ReadUInt8();
                if ((MarkerType)(byte)(sizeHeader & 0xf0) == MarkerType.Int)
                {
                    // The decoded integer is narrowed to an int by GetNumeric, and that becomes
                    // the size used by the cases below.
                    lower = DataTable.GetNumeric(this.ReadInteger((int)(sizeHeader & 0x0f)));
                }
                else
                {
                    throw new FormatException(@"can not load DataSize through Int type");
                }
            }

            switch (upper)
            {
                // With a None high nibble, the low nibble alone distinguishes true, false and
                // null; any other value gives Undefined and a null object.
                case MarkerType.None:
                    switch ((MarkerType)(byte)lower)
                    {
                        case MarkerType.True: type = NSDataType.Bool; o = true; break;
                        case MarkerType.False: type = NSDataType.Bool; o = false; break;
                        case MarkerType.None: type = NSDataType.Null; o = null; break;
                        default: type = NSDataType.Undefined; break;
                    }
                    break;
                case MarkerType.Int: type = NSDataType.Int; o = this.ReadInteger(lower); break;
                case MarkerType.Real: type = NSDataType.Float; o = this.ReadReal(lower); break;
                case MarkerType.Date: type = NSDataType.DateTime; o = this.ReadDateTime(lower); break;
                case MarkerType.Data: type = NSDataType.Bytes; o = ReadBytes(lower); break;
                case MarkerType.AsciiString: type = NSDataType.String; o = ReadAsciiString(lower); break;
                case MarkerType.UnicodeString: type = NSDataType.String; o = ReadUnicodeString(lower); break;
                // Uid values are decoded as plain ints through ReadInt and wrapped without being
                // resolved.
                case MarkerType.Uid: type = NSDataType.Reference; o = new NSReference(this.ReadInt(lower)); break;
                // Sets decode exactly like arrays and become NSArray.
                case MarkerType.Array: case MarkerType.Set: type = NSDataType.Array; o = ReadArray(lower); break;
                case MarkerType.Dictionary: type = NSDataType.Dictionary; o = ReadDictionary(lower); break;
                // Unknown kinds are skipped by moving forward the number of bytes given by the
                // size nibble, and they read as null.
                case MarkerType.Reserved:
                default: type = NSDataType.Undefined;
                    this.r.BaseStream.Seek(lower, SeekOrigin.Current);
                    o = null;
                    break;
            }
            return o;
        }

        /// <summary>
        /// Reads an integer body whose width is chosen by the width-class value: 1, 2, 4, 8 or 16
        /// bytes, big-endian, narrowed to int.
        /// </summary>
        private int ReadInt(int v)
        {
            MarkerType type = (MarkerType)(byte)v;
            switch (type)
            {
                case MarkerType.None:
                    return r.ReadUInt8();
                case MarkerType.Len2:
                    // 1, 2 and 4-byte integers are unsigned, as the writer stores them.
                    return (ushort)r.ReadInt16BE();
                case MarkerType.Len4:
                    // The 4-byte case is returned as a signed Int32.
                    return (Int32)r.ReadInt32BE();
                case MarkerType.Len8:
                    // For 8 bytes, the high half is dropped by the cast to int.
                    return (int)r.ReadInt64BE();
                // Of a 16-byte value, the first eight bytes are read and discarded, and only the
                // second eight are narrowed to int.
                case MarkerType.Len16:
                    long unused = r.ReadInt64BE();
                    long used = r.ReadInt64BE();
                    return (int)used;
                default: throw new FormatException(@"param out of range, can't convert to an int");
            }
        }

        /// <summary>
        /// Like ReadInt, but keeps the full value and picks the smallest CLR type that holds it:
        /// int, long or NSInt128.
        /// </summary>
        private object ReadInteger(int v)
        {

            MarkerType type = (MarkerType)(byte)v;
            switch (type)
            {
                case MarkerType.None:
                    return ((int)r.ReadUInt8());
                case MarkerType.Len2:
                    // Unsigned, as the writer stores them: 40000 comes back as 40000.
                    return (int)(ushort)r.ReadInt16BE();
                case MarkerType.Len4:
                    uint u4 = (uint)r.ReadInt32BE();
                    // A 4-byte value above int.MaxValue comes back as a long, so 0xFFFFFFFF yields
                    // 4294967295L and not -1.
                    return u4 <= int.MaxValue ? (object)(int)u4 : (long)u4;
                case MarkerType.Len8:
                    return r.ReadInt64BE();
                // The two 8-byte halves go to NSInt128 in the order they appear in the stream,
                // which matches the order RecordInt128 writes High then Lo.
                case MarkerType.Len16:
                    long unused = r.ReadInt64BE();
                    long used = r.ReadInt64BE();
                    return new NSInt128((ulong)unused, (ulong)used);
                default: throw new FormatException(@"param out of range, can't convert to an int");
            }
        }

        /// <summary>
        /// Only 4-byte (float) and 8-byte (double) reals are accepted; every other width throws.
        /// </summary>
        private object ReadReal(int v)
        {
            MarkerType type = (MarkerType)(byte)v;
            switch (type)
            {
                case MarkerType.None:
                case MarkerType.Len2: throw new FormatException(@"param out of range,can't convert Int to String");
                case MarkerType.Len4: return this.r.ReadSingleBE();
                case MarkerType.Len8: return this.r.ReadDoubleBE();
                default: throw new FormatException(@"param out of range, can't convert to an string");
            }
        }

        /// <summary>
        /// Reads a 4- or 8-byte floating-point count of seconds from ReferenceDateTime and turns it
        /// into a UTC DateTime, clamping it at the ends of the DateTime range.
        /// </summary>
        private DateTime ReadDateTime(int v)
        {
            double value = 0;
            MarkerType type = (MarkerType)(byte)v;
            switch (type)
            {
                case MarkerType.None:
                case MarkerType.Len2: throw new FormatException(@"param out of range,can't convert Int to String");
                case MarkerType.Len4: value = this.r.ReadSingleBE();
                    break;
                case MarkerType.Len8: value = this.r.ReadDoubleBE();
                    break;
                default: throw new FormatException(@"param out of range, can't convert to an DateTime");
            }
            DateTime t;
            try
            {
            // TimeSpan.FromSeconds throws for NaN or values too large for a TimeSpan; the catch
            // below turns that into a default DateTime.
            TimeSpan delta = TimeSpan.FromSeconds(value);
            long ticks = ReferenceDateTime.Ticks + delta.Ticks;
            // Before year 1, the result keeps only the time of day on the first day of year 1. A
            // negative span's hour part is shifted by 24, so an hour part of -3 becomes 21:00.
            if (ticks < 0)
            {
                t = new DateTime(1, 1, 1, (delta.Hours > 0) ? delta.Hours : 24 + delta.Hours, delta.Minutes, delta.Seconds, delta.Milliseconds, DateTimeKind.Utc);
            }
            else if (ticks > DateTime.MaxValue.Ticks)
            {
                // Past DateTime.MaxValue, the result keeps the time of day on the last day of year
                // 9999, again shifting a non-positive hour part by 24.
                t = new DateTime(9999, 12, 31, (delta.Hours <= 0) ? 24 + delta.Hours : delta.Hours, delta.Minutes, delta.Seconds, delta.Milliseconds, DateTimeKind.Utc);
            }
            else
            {
                t = new DateTime(ticks, DateTimeKind.Utc);
            }
            }
            catch (Exception ex)
            {
                // Any failure while building the date, including the constructor rejecting an hour
                // of 24 or a negative minute, is traced and yields DateTime's default value.
                DateTime local = new DateTime();
                t = local;
                DebugTrace.WriteLine(ex);
            }
            return t;
        }

        /// <summary>
        /// Returns a new empty array for a length of 0 without touching the stream.
        /// </summary>
        private byte[] ReadBytes(int len)
        {
            if (len > 0)
            {
                CheckAvailable(len);
                return r.ReadByteArray(len);
            }
            return new byte[] { };
        }

        /// <summary>
        /// The body is decoded as UTF-8, which matches the writer: it uses this marker only when
        /// every character is 127 or below.
        /// </summary>
        private string ReadAsciiString(int v)
        {
            if (v > 0)
            {
                CheckAvailable(v);
                return Encoding.UTF8.GetString(r.ReadByteArray(v));
            }
            return string.Empty;
        }

        /// <summary>
        /// The size counts UTF-16 code units, so the body is twice that many bytes, read as
        /// big-endian UTF-16.
        /// </summary>
        private string ReadUnicodeString(int v)
        {
            if (v > 0)
            {
                CheckAvailable((long)v * 2);
                return Encoding.BigEndianUnicode.GetString(r.ReadByteArray(v * 2));
            }
            return string.Empty;
        }

        /// <summary>
        /// An array body is a table of v references, each offsetSize bytes wide; each one is
        /// resolved through the offset table.
        /// </summary>
        private NSArray ReadArray(int v)
        {
            if (v > 0)
            {
                CheckAvailable((long)v * offsetSize);
            }
            NSArray arr = new NSArray(v);
            if (v > 0)
            {
                //読み込むべきバイト数
                byte[] objoffs = r.ReadByteArray(v * offsetSize);

                // The whole reference table is read before any element is followed, because
                // ReadObject(uint) seeks elsewhere and would otherwise lose the table's position.
                for(int i = 0; i<v; i++)
                {
                    //データへのオフセット（位置）
                    uint offset = Serializer.ReadUInt(objoffs, i * offsetSize, offsetSize);
                    arr.Add(this.ReadObject(offset));
                }
            }
            return arr;
        }

        /// <summary>
        /// A dictionary body is v key references followed by v value references, so it needs twice
        /// the bytes of an array of the same count.
        /// </summary>
        private NSDictionary ReadDictionary(int v)
        {
            if (v > 0)
            {
                CheckAvailable(2L * v * offsetSize);
            }
            NSDictionary dict = new NSDictionary(v);
            if (v > 0)
            {
                byte[] keyoffs = r.ReadByteArray(v * offsetSize);
                byte[] objoffs = r.ReadByteArray(v * offsetSize);

                for (int i = 0; i < v; i++)
                {
                    uint keyoffet = Serializer.ReadUInt(keyoffs, i * offsetSize, offsetSize);
                    uint valueoffet = Serializer.ReadUInt(objoffs, i * offsetSize, offsetSize);
                    // Each key object is turned into a string with GetText before being used as
                    // the dictionary key.
                    string key = DataTable.GetText(this.ReadObject(keyoffet));
                    object value = this.ReadObject(valueoffet);
                    dict.Add(key, value);
                }
            }
            return dict;
        }

        /// <summary>
        /// The table produced during construction; it is set whichever path was taken.
        /// </summary>
        public DataTable Result { get { return dt; } }
    }

    /// <summary>
    /// Writes a table in the binary layout BinarySerializer reads. Objects are laid out
    /// depth-first, with each container's reference tables filled in after its children are
    /// written, so the output must support seeking.
    /// </summary>
    internal class SerializerEx
    {
        private DataTable dt;
        private NSWriter w;
        private Stream ms;
        /// <summary>
        /// Writer position of the "bplist" header; every recorded offset is measured from here.
        /// </summary>
        private long baseOffset;
        private long dataLength;
        /// <summary>
        /// Width in bytes of each reference inside arrays and dictionaries. It is chosen once from
        /// the estimated object count before any object is written.
        /// </summary>
        private int offsetSize;
        /// <summary>
        /// Next object id to assign; ids start at 0 and equal the index of the object's entry in
        /// offsets.
        /// </summary>
        private uint nextId;

        /// <summary>
        /// Initilizes a new instance of the class and writes the table to the given file, creating it.
        /// </summary>
        public SerializerEx(DataTable table, string fileName) : this(table, File.Create(fileName), true) { }

        /// <summary>
        /// Initilizes a new instance of the class.
        /// </summary>
        public SerializerEx(DataTable table, Stream output) : this(table, output, false) { }

        /// <summary>
        /// When true, equal scalar values (ints, reals, dates, strings, data, references) are
        /// written once and share an id.
        /// </summary>
        private bool useRef = true;
        /// <summary>
        /// When true, dictionary entries are written in KeyComparer order.
        /// </summary>
        private bool sortKeys = true;

        /// <summary>
        /// Offset of each written object, indexed by id; it becomes the offset table at the end of
        /// Save.
        /// </summary>
        private List<uint> offsets = new List<uint>();
        /// <summary>
        /// Maps already-written scalar values to their ids, using value comparison so that, for
        /// example, two byte arrays with equal contents match.
        /// </summary>
        private Dictionary<object, uint> refs = new Dictionary<object, uint>(new RefEqualityComparer<object>());
        /// <summary>
        /// Runs Save immediately. The writer, the reference map and the offset list are released
        /// afterwards, so an instance is used for one write only.
        /// </summary>
        public SerializerEx(DataTable table, Stream output, bool closeOutput)
        {
            Stream buffer = null;
            dt = table;
            try
            {
            // RecordArray and RecordDictionary move Position backwards to fill in reference
            // tables, so a seekable output is written to directly.
            if (output.CanSeek)
            {
                w = new NSWriter( GetOutputStream(output, closeOutput),Encoding.Default );
            }
            else
            {
                // A non-seekable output is first written into a MemoryStream, which does support
                // seeking.
                buffer = new MemoryStream();
                w = new NSWriter( buffer, Encoding.Default );
            }
            this.ms = w.BaseStream;

            Save();
            }
            finally
            {
                if (buffer != null)
                {
                    // The buffer is rewound so that QDN.I receives it from its first byte,
                    // together with the real output.
                    buffer.Position = 0;
                    QDN.I(buffer, output);
                }
                // The writer is closed even when Save throws; the output is closed only when this
                // class opened it or closeOutput was set.
                w.Close();
                if (closeOutput)
                    output.Close();
                table = null;
                w = null;
                ms = null;
                refs = null;
                offsets = null;
            }
        }

        /// <summary>
        /// Wraps the output in a compression stream when compression is detected on it;
        /// uncompressed output also gets a 16 KB buffer.
        /// </summary>
        private static Stream GetOutputStream(Stream output, bool closeOutput)
        {
            CompressWrapperStream x = CompressWrapperStream.GetDeflateStreamIfCompressed(output, closeOutput);
            if (CompressionDetector.Detect(output) == CompressionType.None)
                return new BufferedStream(x, 16384);
            return x;
        }

        /// <summary>
        /// Writes the whole file: the 8-byte header, the object tree, the offset table, and then a
        /// 32-byte trailer that BinarySerializer reads from the end.
        /// </summary>
        private void Save()
        {
            // Flushing first makes the stream position include anything the writer still holds, so
            // baseOffset is exact.
            w.Flush();
            baseOffset = ms.Position;

            byte[] header = Encoding.UTF8.GetBytes( @"bplist00");
            w.WriteValue(header);

            // Estimates the number of objects to size references. For example, 300 objects give
            // 2-byte references, because 300 is above 255.
            int objectCount = CalculateSerializedSize(dt);

            offsetSize = GetOffsetSize(objectCount);

            // The root is recorded first, so it normally gets id 0, and that id is what goes into
            // the trailer.
            uint rootBlockOffset = RecordTree(dt.Root);

            ulong offsetCount = (ulong)offsets.Count;

            // Write the offsets
            long offsetsStart = ms.Position;
            // Every recorded offset lies before the table's start, so the table's own position
            // bounds them and sets the entry width: below 256 means 1-byte entries, below 65536
            // means 2-byte entries.
            int offsetIntSize = GetOffsetSize(offsetsStart);

            foreach (uint offset in offsets)
            {
                w.WriteValue(Serializer.GetBytes(offset, offsetIntSize));
            }
            // Six zero bytes pad the trailer; the reader skips them by reading only the last 26
            // bytes.
            w.WriteValue(0u);
            w.WriteValue((UInt16)0);
            w.WriteValue((byte) offsetIntSize);
            w.WriteValue((byte) offsetSize);
            // The count, root id and table start are written as 8-byte fields, at the positions
            // the reader takes them from: 2, 10 and 18 of its 26 bytes.
            w.WriteValue((long) offsetCount);
            w.WriteValue((long) rootBlockOffset);
            w.WriteValue((long) offsetsStart);
            w.Flush();
            // Total bytes written from the header through the trailer.
            dataLength = ms.Position - baseOffset;
        }

        /// <summary>
        /// 0 maps to 8. Values above uint.MaxValue, and negative ones, also take 8 bytes; values
        /// outside the long range take the 16-byte form.
        /// </summary>
        private static int GetOffsetSize(NSInt128 length)
        {
            // Anything outside the long range needs the 16-byte form used by RecordInt128.
            if( (length > long.MaxValue) || (length < long.MinValue) ){
                return 16;
            }
            if( (length > uint.MaxValue) || (length == 0) || (length < 0) ){
                return 8;
            }else if (length > ushort.MaxValue){
                return 4;
            }else if (length > byte.MaxValue){
                return 2;
            }
            return  1;
        }

        /// <summary>
        /// Negative values take 8 bytes (stored in two's complement), and 0 to 255 take 1. For
        /// example, 70000 is above 65535 and takes 4.
        /// </summary>
        private static int GetOffsetSize(long length)
        {
            if ((length > uint.MaxValue) || (length < 0)){
                return 8;
            }else if (length > ushort.MaxValue){
                return 4;
            }else if (length > byte.MaxValue){
                return 2;
            }

            return 1;
        }


        /// <summary>
        /// Unlike the NSInt128 version, 0 maps to 1 byte here. A non-negative int never needs more
        /// than 4 bytes, and negatives return 8.
        /// </summary>
        private static int GetOffsetSize(int length)
        {
            if ((length < 0)){
                return 8;
            }else if (length > ushort.MaxValue){
                return 4;
            }else if (length > byte.MaxValue){
                return 2;
            }

            return 1;
        }

        /// <summary>
        /// Counts the objects a value contributes: containers count themselves plus their contents,
        /// and everything else counts as one. Shared values are counted each time they occur.
        /// </summary>
        private static int CalculateSerializedSize(object o)
        {
            int count = 0;
            switch (DataTable.TypeOf(o))
            {
                case NSDataType.Array:
                    count += CalculateSerializedSize(DataTable.CastToNSArray(o));
                    break;
                case NSDataType.Dictionary:
                    count += CalculateSerializedSize(DataTable.CastToNSDictionary(o));
                    break;
                case NSDataType.Reference:
                    count += CalculateSerializedSize((NSReference)o);
                    break;
                default:
                    count++;
                    break;
            }
            return count;
        }

        private static int CalculateSerializedSize(DataTable o)
        {
            return CalculateSerializedSize(o.Root);
        }

        /// <summary>
        /// One for the array itself plus its elements. For example, [2, 3] counts 3.
        /// </summary>
        private static int CalculateSerializedSize(NSArray list)
        {
            int count = 1;
            foreach (object item in list)
            {
                count += CalculateSerializedSize(item);
            }
            return count;
        }

        /// <summary>
        /// A dictionary counts itself, its values and one per key. A dictionary holding only the
        /// archive-root key counts 1, since it is written as a single Uid. For example, {a: 1, b:
        /// [2, 3]} counts 1 + (1 + 3) + 2 = 7.
        /// </summary>
        private static int CalculateSerializedSize(NSDictionary dictionary)
        {
            int count = 1;
            if( ( dictionary.Count != 1 ) || ( !dictionary.ContainsKey(NSDictionary.ArchiveRootKey) ) )
            {
                foreach (object item in dictionary.Values)
                {
                    count += CalculateSerializedSize(item);
                }
                count += dictionary.Count;
            }
            return count;
        }

        /// <summary>
        /// A reference is written as a single Uid object.
        /// </summary>
        private static int CalculateSerializedSize(NSReference obj)
        {
            return 1;
        }

        /// <summary>
        /// Writes o in place, without assigning an id; RecordTree is the caller that registers ids.
        /// </summary>
        private void RecordObject(object o)
        {
            NSDataType type = DataTable.TypeOf(o);
            Record(o, type);
        }

        /// <summary>
        /// Chooses the writer for the kind of value. Kinds not listed here write nothing.
        /// </summary>
        private void Record(object o, NSDataType type)
        {
            switch (type)
            {
                case NSDataType.Bool:
                    RecordBool(o);
                    break;
                case NSDataType.Int:
                    RecordInt(o);
                    break;
                case NSDataType.String:
                    RecordString(o);
                    break;
                case NSDataType.Float:
                    RecordFloat(o);
                    break;
                case NSDataType.DateTime:
                    RecordDateTime(o);
                    break;
                case NSDataType.Bytes:
                    RecordBytes(o);
                    break;
                case NSDataType.Array:
                    RecordArray(o);
                    break;
                case NSDataType.Dictionary:
                    // A dictionary whose only entry is the archive-root key is written as a Uid
                    // instead of a dictionary.
                    if (!EncodeDictionaryAsReference(o))
                    {
                        RecordDictionary(o);
                    }
                    break;
                case NSDataType.Reference:
                    RecordReference(o);
                    break;
                case NSDataType.Null:
                    RecordNull(o);
                    break;
            }
        }


        /// <summary>
        /// Writes o at the current position and returns its id. If reuse is on and an equal scalar
        /// was written before, that earlier id is returned and nothing is written.
        /// </summary>
        private uint RecordTree(object o)
        {
            NSDataType type = DataTable.TypeOf(o);
            uint ret = 0;
            // Bools, nulls, arrays and dictionaries are never shared; each occurrence gets its own
            // id.
            bool willBoxed = useRef && (type == NSDataType.Int || type == NSDataType.Float || type == NSDataType.DateTime || type == NSDataType.String || type == NSDataType.Bytes || type == NSDataType.Reference);
            if(willBoxed)
            {
                refs.TryGetValue(o, out ret);
            }
            // A lookup result of 0 is treated as not found.
            if (ret != 0)
            {
                return ret;
            }
            else
            {
                // The id and offset are registered before the object's body is written, so a
                // container always gets a lower id than its children. For example, ["x", "x"]
                // gives the array id 0 and "x" id 1, and the second "x" reuses 1.
                uint myOffset = (uint)(ms.Position-baseOffset);
                uint refId = nextId;
                offsets.Add(myOffset);
                nextId++;
                if(willBoxed)
                {
                    refs.Add(o, refId);
                }
                Record(o, type);
                return refId;
            }
        }

        /// <summary>
        /// Writes a marker byte combining a kind with a size. Sizes 0 to 14 fit in the low nibble;
        /// anything larger writes 0x0F and then the size as a separate Int object, which is the
        /// form ReadObject expects.
        /// </summary>
        private void RecordHeader(MarkerType type, int size)
        {
            if (size >= 0 && size < 15)
            {
                type |= (MarkerType) (byte) size;
                w.WriteValue((byte) type);
            }
            else
            {
                type |= (MarkerType) 0x0F;
                w.WriteValue((byte) type);
                RecordInt(size);
            }
        }

        /// <summary>
        /// Null is the None marker with a zero low nibble.
        /// </summary>
        private void RecordNull(object o)
        {
            MarkerType type = MarkerType.None;
            w.WriteValue((byte) type);
        }

        /// <summary>
        /// True and false are low-nibble values under the None high nibble.
        /// </summary>
        private void RecordBool(object o)
        {
            MarkerType type = (bool)o ? MarkerType.True : MarkerType.False;
            type |= MarkerType.None;
            w.WriteValue((byte) type);
        }

        /// <summary>
        /// Writes an Int object for an extended size in RecordHeader, covering the 1-, 2- and
        /// 4-byte widths chosen by GetOffsetSize(int).
        /// </summary>
        private void RecordInt(int value)
        {
            MarkerType type = MarkerType.Int;

            switch (GetOffsetSize(value))
            {
                case 1:
                    type |= MarkerType.None;
                    w.WriteValue((byte) type);
                    w.WriteValue((byte) value);
                    break;
                case 2:
                    type |= MarkerType.Len2;
                    w.WriteValue((byte) type);
                    // The 2-byte value is written through an Int16 cast, and the reader reads it
                    // back as unsigned, so 40000 survives the round trip.
                    w.WriteValue((Int16) value);
                    break;
                case 4:
                    type |= MarkerType.Len4;
                    w.WriteValue((byte) type);
                    w.WriteValue((Int32) value);
                    break;
            }
        }

        /// <summary>
        /// Writes an int under the given kind in 1, 2 or 4 bytes. Negative values map to size 8,
        /// which has no case here and throws.
        /// </summary>
        private void RecordInt(int value, MarkerType type)
        {
            switch(GetOffsetSize(value))
            {
                case 1:
                    type |= MarkerType.None;
                    w.WriteValue((byte) type);
                    w.WriteValue((byte) value);
                    break;
                case 2:
                    type |= MarkerType.Len2;
                    w.WriteValue((byte) type);
                    w.WriteValue((ushort) value);
                    break;
                case 4:
                    type |= MarkerType.Len4;
                    w.WriteValue((byte) type);
                    w.WriteValue((uint) value);
                    break;
                default:
                    throw new InvalidDataException(@"value isn't in a valid range.");
            }
        }

        /// <summary>
        /// Same as the int version, with an 8-byte case: a negative value such as -1 is written as
        /// eight 0xFF bytes, which ReadInteger returns as the long -1.
        /// </summary>
        private void RecordInt(long value, MarkerType type)
        {
            switch(GetOffsetSize(value))
            {
                case 1:
                    type |= MarkerType.None;
                    w.WriteValue((byte) type);
                    w.WriteValue((byte) value);
                    break;
                case 2:
                    type |= MarkerType.Len2;
                    w.WriteValue((byte) type);
                    w.WriteValue((ushort) value);
                    break;
                case 4:
                    type |= MarkerType.Len4;
                    w.WriteValue((byte) type);
                    w.WriteValue((uint) value);
                    break;
                case 8:
                    type |= MarkerType.Len8;
                    w.WriteValue((byte) type);
                    w.WriteValue((ulong) value);
                    break;
                default:
                    throw new InvalidDataException(@"value isn't in a valid range.");
            }
        }

        /// <summary>
        /// Handles the full range, up to a 16-byte body.
        /// </summary>
        private void RecordInt128(NSInt128 value, MarkerType type)
        {
            switch(GetOffsetSize(value))
            {
                case 1:
                    type |= MarkerType.None;
                    w.WriteValue((byte) type);
                    w.WriteValue((byte) value);
                    break;
                case 2:
                    type |= MarkerType.Len2;
                    w.WriteValue((byte) type);
                    w.WriteValue((ushort) value);
                    break;
                case 4:
                    type |= MarkerType.Len4;
                    w.WriteValue((byte) type);
                    w.WriteValue((uint) value);
                    break;
                case 8:
                    type |= MarkerType.Len8;
                    w.WriteValue((byte) type);
                    w.WriteValue((ulong) value);
                    break;
                // The high half is written first and the low half second, which is the order
                // ReadInteger reads them.
                case 16:
                    type |= MarkerType.Len16;
                    w.WriteValue((byte) type);
                    w.WriteValue((ulong) value.High);
                    w.WriteValue((ulong) value.Lo);
                    break;
                default:
                    throw new InvalidDataException(@"value isn't in a valid range.");
            }
        }

        /// <summary>
        /// NSInt128 values keep their own path, and all other integers are widened to long.
        /// </summary>
        private void RecordInt(object o)
        {
            MarkerType type = MarkerType.Int;

            if(o is NSInt128)
            {
                RecordInt128((NSInt128) o, type);
            }
            else
            {
                RecordInt(DataTable.ToInt64(o), type);
            }
        }

        /// <summary>
        /// A reference is written as a Uid holding its numeric value, in 1, 2 or 4 bytes.
        /// </summary>
        private void RecordReference(object o)
        {
            MarkerType type = MarkerType.Uid;
            RecordInt(DataTable.GetNumeric(o), type);
        }

        /// <summary>
        /// Single values are written as 4-byte reals. Double and Decimal are written as 8-byte
        /// doubles, so a Decimal loses precision beyond double's. Other type codes write nothing.
        /// </summary>
        private void RecordFloat(object o)
        {
            MarkerType type;
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Single:
                    type = MarkerType.Real | MarkerType.Len4;
                    w.WriteValue((byte) type);
                    w.WriteValue(Convert.ToSingle(o));
                    break;
                case TypeCode.Double:
                case TypeCode.Decimal:
                    type = MarkerType.Real | MarkerType.Len8;
                    w.WriteValue((byte) type);
                    w.WriteValue(Convert.ToDouble(o));
                    break;
            }
        }

        /// <summary>
        /// Strings containing any character above 127 are stored as big-endian UTF-16; all others
        /// are stored with the single-byte marker.
        /// </summary>
        private void RecordString(object o)
        {
            string text = (string)o;
            bool unicode = NeedsUnicode(text);
            if (unicode)
            {
                byte[] bytes = Encoding.BigEndianUnicode.GetBytes(text);
                // BigEndianUnicode output always has an even length, so the size is the number of
                // UTF-16 code units. For example, "é" gives 2 bytes and a size of 1.
                RecordHeader(MarkerType.UnicodeString, bytes.Length / 2 + bytes.Length % 2);
                w.WriteValue(bytes);
            }
            else
            {
                // Every character here is 127 or below, so the UTF-8 bytes are one per character
                // and the size equals the byte count.
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                RecordHeader(MarkerType.AsciiString, bytes.Length);
                w.WriteValue(bytes);
            }
        }

        /// <summary>
        /// Returns true at the first character above 127; an empty string returns false.
        /// </summary>
        private bool NeedsUnicode(string text)
        {
            bool result = false;
            foreach (char c in text)
            {
                if (c > 127)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Dates are always written as 8-byte doubles, in seconds from the same reference instant
        /// the reader uses.
        /// </summary>
        private void RecordDateTime(object o)
        {
            MarkerType type = MarkerType.Date;
            double seconds = DateTimeHelper.DateTimeToCFTimeStamp(Convert.ToDateTime(o));
            type |= MarkerType.Len8;
            w.WriteValue((byte) type);
            w.WriteValue((double) seconds);
        }

        /// <summary>
        /// The length goes in the header, and the raw bytes follow it.
        /// </summary>
        private void RecordBytes(object o)
        {
            byte[] bytes = (byte[])o;
            RecordHeader(MarkerType.Data, bytes.Length);
            w.WriteValue(bytes);
        }

        /// <summary>
        /// Writes an array's header, leaves a gap for its reference table, records each element
        /// after the gap, and then seeks back to fill in the ids.
        /// </summary>
        private void RecordArray(object o)
        {
            NSArray arr = DataTable.CastToNSArray(o);
            RecordHeader(MarkerType.Array, arr.Count);
            // The children's ids are known only after they are written, so a gap of Count *
            // offsetSize bytes is reserved first. For example, 3 elements with 1-byte references
            // leave a 3-byte gap.
            long oldPos = ms.Position;
            byte[] buf = new byte[arr.Count * offsetSize];
            ms.Position = oldPos + buf.Length;
            int i = 0;
            foreach (object o2 in arr)
            {
                // Each element is written by RecordTree, which may write nothing and return the id
                // of a shared value already written.
                uint OffsetData = RecordTree(o2);
                Serializer.WriteUInt(OffsetData, buf, i * offsetSize, offsetSize);
                i++;
            }
            long finalPos = ms.Position;
            // The table is written into the reserved gap, and then the position returns to the end
            // of the children, so the next object follows them.
            ms.Position = oldPos;
            w.WriteValue(buf);
            ms.Position = finalPos;
        }

        /// <summary>
        /// Like RecordArray, but reserves two tables, keys and then values, each Count * offsetSize
        /// bytes, matching the order ReadDictionary reads them.
        /// </summary>
        private void RecordDictionary(object o)
        {
            NSDictionary dict = DataTable.CastToNSDictionary(o);

            RecordHeader(MarkerType.Dictionary, dict.Count);
            long oldPos = ms.Position;

            // Keys before values
            byte[] keyTable = new byte[dict.Count * offsetSize];
            byte[] objTable = new byte[dict.Count * offsetSize];

            ms.Position += keyTable.Length + objTable.Length;

            KeyValuePair<string, object>[] pairs = dict.ToArray();
            // Sorting makes the output order independent of the dictionary's internal order.
            if (sortKeys)
            {
                Array.Sort(pairs, new NSDictionary.KeyComparer());
            }

            // All keys are recorded before any value, so keys get the lower ids, and repeated key
            // strings are shared when reuse is on.
            int i = 0;
            foreach (KeyValuePair<string, object> pair in pairs)
            {
                uint OffsetData = RecordTree(pair.Key);
                Serializer.WriteUInt(OffsetData, keyTable, i * offsetSize, offsetSize);
                i++;
            }

            i = 0;
            foreach (KeyValuePair<string, object> pair in pairs)
            {
                uint OffsetData = RecordTree(pair.Value);
                Serializer.WriteUInt(OffsetData, objTable, i * offsetSize, offsetSize);
                i++;
            }

            long finalPos = ms.Position;
            // Both tables are filled in the gap, keys first, and the writer then moves back to the
            // end of the last value.
            ms.Position = oldPos;
            w.WriteValue(keyTable);
            w.WriteValue(objTable);
            ms.Position = finalPos;
        }

        /// <summary>
        /// Returns true after writing a Uid when the dictionary's single entry is the archive-root
        /// key. Otherwise it writes nothing, and the caller writes a normal dictionary.
        /// </summary>
        private bool EncodeDictionaryAsReference(object o)
        {
            NSDictionary dic = DataTable.CastToNSDictionary(o);
            if( dic.Count == 1 )
            {
                object item;
                if( dic.TryGetValue(NSDictionary.ArchiveRootKey, out item) )
                {
                    MarkerType type = MarkerType.Uid;
                    RecordInt(DataTable.GetNumeric(item), type);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Read by RecordTree to decide whether equal scalars share one id.
        /// </summary>
        public bool UseReferences
        {
            get { return useRef; }
            set { useRef = value; }
        }

        /// <summary>
        /// Read by RecordDictionary to decide whether entries are sorted.
        /// </summary>
        public bool SortKeys
        {
            get { return sortKeys; }
            set { sortKeys = value; }
        }

        /// <summary>
        /// Set at the end of Save.
        /// </summary>
        public long DataLength { get { return dataLength; } }
         
        /// <summary>
        /// Equality used by the reference map: values of different kinds never match, and byte
        /// arrays match by content instead of by identity.
        /// </summary>
        private class RefEqualityComparer<T> : EqualityComparer<T>
        {
            public override bool Equals(T x, T y)
            {
                NSDataType tx = DataTable.TypeOf(x);
                NSDataType ty = DataTable.TypeOf(y);

                if (tx != ty)
                {
                    return false;
                }
                // Arrays are compared element by element, so two separate arrays with the same
                // bytes count as one value.
                if (tx == NSDataType.Bytes)
                {
                    return ((byte[])(object)x).SequenceEqual((byte[])(object)y);
                }
                return object.Equals(x, y);
            }

            /// <summary>
            /// Hashing is delegated to the object itself.
            /// </summary>
            public override int GetHashCode(T obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
