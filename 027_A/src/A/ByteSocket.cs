/*
 * Moves byte ranges over a Socket or a NetworkStream, and builds a Socket from a raw handle. Each
 * public transfer method first checks buffer, offset and count. For sockets, Write sends through
 * SendAll until every byte is out, and Read calls Receive repeatedly until count bytes have
 * arrived. Socket failures surface as IOException wrapping the original exception, and a null
 * socket also raises IOException rather than ArgumentNullException. The nested ByteConverter packs
 * values described by a format string into a byte array, which FromHandle uses for the
 * SocketInformation protocol block.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace A {
    [YYN]
    public static partial class ByteSocket {
        /// <summary>
        /// Fills a SocketInformation marked Connected and packs five values for it with the format
        /// from WFN.I(2523): address family, socket type, protocol type, the overlapped flag as 1
        /// or 0, and the result of NUN.I on the handle. The Socket(SocketInformation) constructor
        /// then builds the socket from that block. The value order must stay matched to the format
        /// characters, because Pack consumes exactly one argument per character.
        /// </summary>
        public static Socket FromHandle(IntPtr handle, AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType, bool overlapped) {
            SocketInformation info = new SocketInformation();
            XUN.I(ref info);
            info.Options = SocketInformationOptions.Connected;
            object[] values = new object[] { (int) addressFamily, (int) socketType, (int) protocolType, overlapped ? 1 : 0, NUN.I(handle) };
            info.ProtocolInformation = ByteSocket.ByteConverter.Pack(WFN.I(2523), values);
            return new Socket(info);
        }
        /// <summary>
        /// 64 * 1024 = 65536 bytes, the largest single request either Read overload issues; a
        /// 150000-byte read that is filled fully each time goes out as 65536, 65536 and 18928.
        /// </summary>
        public const int MaxChunkSize = 64 * 1024;
        public const int MaxBufferSize = 256 * 1024 * 1024;
        /// <summary>
        /// After the checks, the whole range goes to SendAll, which blocks until every byte is
        /// sent, so the result is either count or 0. A zero count returns 0 without touching the
        /// socket.
        /// </summary>
        [YYN]
        public static int Write(Socket socket, byte[] buffer, int offset, int count) {
            if (buffer == null)
                throw new ArgumentNullException(WFN.I(2534));
            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentOutOfRangeException(WFN.I(118));
            if (count < 0 || count > (buffer.Length - offset))
                throw new ArgumentOutOfRangeException(WFN.I(2547));
            if (count > 0) {
                SendAll(socket, buffer, offset, count);
                return count;
            }
            return 0;
        }
        /// <summary>
        /// Each request asks for the smaller of MaxChunkSize and the bytes still missing. Receive
        /// may return fewer than asked, so the loop advances offset + total and repeats until count
        /// bytes are in buffer.
        /// </summary>
        [YYN]
        public static int Read(Socket socket, byte[] buffer, int offset, int count) {
            if (buffer == null)
                throw new ArgumentNullException(WFN.I(2534));
            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentOutOfRangeException(WFN.I(118));
            if (count < 0 || count > (buffer.Length - offset))
                throw new ArgumentOutOfRangeException(WFN.I(2547));
            if (count > 0) {
                int chunk = count;
                if (count > MaxChunkSize)
                    chunk = MaxChunkSize;
                int total = 0;
                while (true) {
                    int received = ByteSocket.Receive(socket, buffer, offset + total, Math.Min(chunk, count - total));
                    if (received > 0) {
                        total += received;
                        if (total >= count)
                            break;
                    }
                    else {
                        // A zero or negative result from Receive ends the loop, and that value is
                        // returned instead of the running total, so the caller sees 0 even if part
                        // of the range was already filled.
                        total = received;
                        break;
                    }
                }
                return total;
            }
            return 0;
        }
        /// <summary>
        /// Socket.Send may accept fewer bytes than offered, so the loop resends the remainder until
        /// sent reaches count. Argument errors are thrown as they are, while any exception from
        /// Send, such as SocketException or ObjectDisposedException, is wrapped in IOException.
        /// </summary>
        [YYN]
        public static void SendAll(Socket socket, byte[] buffer, int offset, int count) {
            if (buffer == null)
                throw new ArgumentNullException(WFN.I(2534));
            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentOutOfRangeException(WFN.I(2558));
            if (count < 0 || count > (buffer.Length - offset))
                throw new ArgumentOutOfRangeException(WFN.I(2625));
            Socket target = socket;
            if (target == null)
                throw new IOException(WFN.I(2702));
            try {
                int sent = 0;
                while ((count - sent) > 0)
                    sent += target.Send(buffer, offset + sent, count - sent, SocketFlags.None);
            }
            catch (Exception ex) {
                throw new IOException(WFN.I(2737), ex);
            }
        }
        /// <summary>
        /// Makes exactly one Socket.Receive call and returns its count, which may be less than
        /// count; 0 normally means the peer closed the connection. Read builds full-length reads on
        /// top of this method.
        /// </summary>
        [YYN]
        public static int Receive(Socket socket, [In, Out]byte[] buffer, int offset, int count) {
            if (buffer == null)
                throw new ArgumentNullException(WFN.I(2764));
            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentOutOfRangeException(WFN.I(2558));
            if (count < 0 || offset + count > buffer.Length)
                throw new ArgumentOutOfRangeException(WFN.I(2625));
            int received;
            Socket source = socket;
            if (source == null)
                throw new IOException(WFN.I(2702));
            try {
                received = source.Receive(buffer, offset, count, SocketFlags.None);
            }
            catch (Exception ex) {
                throw new IOException(WFN.I(2793), ex);
            }
            return received;
        }
        /// <summary>
        /// Converts value with RYN.Z and returns true when Write reports that the full array was
        /// written.
        /// </summary>
        [YYN]
        public static bool WriteUInt32(Socket socket, uint value) {
            byte[] bytes = RYN.Z(value);
            return ByteSocket.Write(socket, bytes, 0, bytes.Length) == bytes.Length;
        }
        /// <summary>
        /// Uses the same loop as the Socket overload but calls NetworkStream.Read directly, so
        /// stream exceptions pass through unwrapped. A 0 from the stream likewise ends the loop and
        /// is what gets returned.
        /// </summary>
        [YYN]
        public static int Read(NetworkStream stream, byte[] buffer, int offset, int count) {
            if (buffer == null)
                throw new ArgumentNullException(WFN.I(2534));
            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentOutOfRangeException(WFN.I(118));
            if (count < 0 || count > (buffer.Length - offset))
                throw new ArgumentOutOfRangeException(WFN.I(2547));
            if (count > 0) {
                int chunk = count;
                if (count > MaxChunkSize)
                    chunk = MaxChunkSize;
                int total = 0;
                while (true) {
                    int received = stream.Read(buffer, offset + total, Math.Min(chunk, count - total));
                    if (received > 0) {
                        total += received;
                        if (total >= count)
                            break;
                    }
                    else {
                        total = received;
                        break;
                    }
                }
                return total;
            }
            return 0;
        }
        /// <summary>
        /// One NetworkStream.Write call either writes the whole range or throws; an empty range
        /// returns 0 without calling the stream.
        /// </summary>
        [YYN]
        public static int Write(NetworkStream stream, byte[] buffer, int offset, int count) {
            if (buffer == null)
                throw new ArgumentNullException(WFN.I(2534));
            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentOutOfRangeException(WFN.I(118));
            if (count < 0 || count > (buffer.Length - offset))
                throw new ArgumentOutOfRangeException(WFN.I(2547));
            if (count > 0) {
                stream.Write(buffer, offset, count);
                return count;
            }
            return 0;
        }
        private abstract partial class ByteConverter {
            public abstract int ToInt32(byte[] value, int startIndex);
            public abstract long ToInt64(byte[] value, int startIndex);
            public abstract void PutBytes(byte[] dest, int destIndex, int value);
            public abstract void PutBytes(byte[] dest, int destIndex, long value);
            static readonly ByteConverter littleEndian = new LittleEndianConverter();
            public static readonly bool IsLittleEndianHost = BitConverter.IsLittleEndian;
            static readonly ByteConverter bigEndian = new BigEndianConverter();
            /// <summary>
            /// Rounds value up to a multiple of alignment: Align(5, 4) = (5 + 3) / 4 * 4 = 8, and
            /// Align(8, 4) = 11 / 4 * 4 = 8 stays put. An alignment of 0 throws
            /// DivideByZeroException.
            /// </summary>
            static int Align(int value, int alignment) {
                return (value + alignment - 1) / alignment * alignment;
            }
            /// <summary>
            /// For an 8-byte dest and a size of 4, destIndex values 0 through 4 pass and 5 throws
            /// ArgumentException.
            /// </summary>
            internal void CheckRange(byte[] dest, int destIndex, int size) {
                if (dest == null)
                    throw new ArgumentNullException(WFN.I(2818));
                if (destIndex < 0 || destIndex > (dest.Length - size))
                    throw new ArgumentException(WFN.I(2827));
            }
            public byte[] GetBytes(int value) {
                byte[] bytes = new byte[4];
                PutBytes(bytes, 0, value);
                return bytes;
            }
            public byte[] GetBytes(long value) {
                byte[] bytes = new byte[8];
                PutBytes(bytes, 0, value);
                return bytes;
            }
            /// <summary>
            /// Walks format one character at a time and appends one argument per character through
            /// PackValue, using the littleEndian converter whatever the host byte order. For format
            /// "il" with arguments {1, 2L}, the result is 4 + 8 = 12 bytes.
            /// </summary>
            public static byte[] Pack(string format, params object[] args) {
                int index = 0;
                PackBuffer packer;
                PackBuffer created = new PackBuffer();
                created.Converter = littleEndian;
                created.Format = format;
                created.Position = 0;
                packer = created;
                while (packer.Position < format.Length) {
                    // When args run out and no repeat is pending, QCN.I is packed in place of the
                    // missing argument. With a pending repeat and no argument left, packing stops.
                    object value;
                    if (index < args.Length)
                        value = args[index];
                    else if (packer.Repeat == 0)
                        value = QCN.I;
                    else
                        break;
                    int start = packer.Position;
                    if (PackValue(packer, value)) {
                        index++;
                        // A positive Repeat rewinds to the same format character so that the next
                        // argument uses it too; Repeat 3 on 'i' packs three ints from three
                        // arguments before the position moves on.
                        if (packer.Repeat > 0) {
                            if ((packer.Repeat = packer.Repeat - 1) > 0)
                                packer.Position = start;
                            else
                                packer.Position++;
                        }
                        else
                            packer.Position++;
                    }
                    else
                        packer.Position++;
                }
                return packer.ToArray();
            }
            /// <summary>
            /// Same algorithm as the params overload, but values are pulled lazily: MoveNext runs
            /// once before the loop and again only after a value has been packed, so hasValue
            /// tracks whether Current is still unpacked.
            /// </summary>
            public static byte[] Pack(string format, System.Collections.IEnumerable args) {
                PackBuffer packer;
                PackBuffer created = new PackBuffer();
                created.Converter = littleEndian;
                created.Format = format;
                packer = created;
                System.Collections.IEnumerator enumerator = args.GetEnumerator();
                bool hasValue = enumerator.MoveNext();
                packer.Position = 0;
                while (packer.Position < format.Length) {
                    object value;
                    if (hasValue)
                        value = enumerator.Current;
                    else if (packer.Repeat == 0)
                        value = QCN.I;
                    else
                        break;
                    int start = packer.Position;
                    if (PackValue(packer, value)) {
                        hasValue = enumerator.MoveNext();
                        if (packer.Repeat > 0) {
                            if ((packer.Repeat = packer.Repeat - 1) > 0)
                                packer.Position = start;
                            else
                                packer.Position++;
                        }
                        else
                            packer.Position++;
                    }
                    else
                        packer.Position++;
                }
                return packer.ToArray();
            }
            /// <summary>
            /// 'i' packs 4 bytes and 'l' packs 8. 's' converts through Int16 and then widens to
            /// int, so it also packs 4 bytes, and 70000 under 's' throws OverflowException. Every
            /// known character returns true, and any other character throws ArgumentException.
            /// </summary>
            static bool PackValue(PackBuffer packer, object value) {
                switch (packer.Format[packer.Position]) {
                case 'i': {
                        packer.Append(packer.Converter.GetBytes(Convert.ToInt32(value)));
                        return true;
                    }
                case 'l': {
                        packer.Append(packer.Converter.GetBytes(Convert.ToInt64(value)));
                        return true;
                    }
                case 's': {
                        packer.Append(packer.Converter.GetBytes((int)Convert.ToInt16(value)));
                        return true;
                    }
                default: throw new ArgumentException(string.Format(WFN.I(2842), packer.Format[packer.Position]));
                }
            }
            static bool AlignIndex(byte[] buffer, ref int index, int size, ref bool align) {
                if (align) {
                    index = ByteSocket.ByteConverter.Align(index, size);
                    align = false;
                }
                if ((index + size) > buffer.Length) {
                    index = buffer.Length;
                    return false;
                }
                return true;
            }
            /// <summary>
            /// On a little-endian host, Native is littleEndian and Swapped is bigEndian; on a
            /// big-endian host the two swap.
            /// </summary>
            public static ByteConverter Swapped { get { return BitConverter.IsLittleEndian ? ByteConverter.bigEndian : ByteConverter.littleEndian; } }
            public static ByteConverter Native { get { return BitConverter.IsLittleEndian ? ByteConverter.littleEndian : ByteConverter.bigEndian; } }
            public static ByteConverter Little { get { return ByteConverter.littleEndian; } }
            private partial class LittleEndianConverter : ByteConverter {
            }
            private class PackBuffer {
                public int Alignment;
                public byte[] Buffer;
                public ByteConverter Converter;
                public string Format;
                public int Position;
                int length;
                public int Repeat;
                /// <summary>
                /// The first Append adopts the passed array as Buffer without copying it; later
                /// appends copy into Buffer.
                /// </summary>
                public void Append(byte[] bytes) {
                    if (Buffer == null) {
                        Buffer = bytes;
                        length = bytes.Length;
                        return;
                    }
                    // A pending Alignment pads length before the next value. The value -1 aligns
                    // to the incoming value's own size, and any other nonzero value aligns to that
                    // many bytes. The setting is cleared after one use, so with length 6 and an
                    // 8-byte value under -1, the value lands at offset 8.
                    if (Alignment != 0) {
                        if (Alignment == -1)
                            length = ByteSocket.ByteConverter.Align(length, bytes.Length);
                        else
                            length = ByteSocket.ByteConverter.Align(length, Alignment);
                        Alignment = 0;
                    }
                    if ((length + bytes.Length) > Buffer.Length) {
                        // With length 4 and an 8-byte value, the new array holds Max(4, 16) * 2 +
                        // 8 = 40 bytes.
                        byte[] grown = new byte[System.Math.Max(length, 16) * 2 + bytes.Length];
                        System.Array.Copy(Buffer, grown, Buffer.Length);
                        System.Array.Copy(bytes, 0, grown, length, bytes.Length);
                        length += bytes.Length;
                        Buffer = grown;
                    }
                    else {
                        System.Array.Copy(bytes, 0, Buffer, length, bytes.Length);
                        length += bytes.Length;
                    }
                }
                /// <summary>
                /// Returns an empty array when nothing was appended, a trimmed copy when Buffer has
                /// spare room, and Buffer itself when it is exactly full.
                /// </summary>
                public byte[] ToArray() {
                    if (Buffer == null)
                        return new byte[0];
                    if (Buffer.Length != length) {
                        byte[] result = new byte[length];
                        System.Array.Copy(Buffer, result, length);
                        return result;
                    }
                    return Buffer;
                }
            }
            private partial class BigEndianConverter : ByteConverter {
            }
        }
    }
}
