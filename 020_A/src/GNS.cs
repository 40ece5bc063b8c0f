/*
 * Supplies strings looked up by byte offset from a data block decoded once from an embedded
 * manifest resource, along with small cast, concatenation and placeholder helpers.
 * TranscoderStringTable's static constructor opens the resource and passes it to
 * TranscoderResourceDecoder. DecodeCore reads a header flag byte and, depending on its bits,
 * DES-decrypts and/or inflates the rest into two shared static MemoryStreams, then copies the
 * result out. Get then parses a variable-length prefix at the requested offset and decodes the
 * UTF-16 bytes that follow. On the main Decode path, a lock guards the shared buffers.
 */
using System;
using System.IO;
using System.Resources;
using System.Text;

namespace A
{
    internal class TranscoderStringTable
    {
        static TranscoderStringTable()
        {
            if (s_data == null)
            {
                // The resource name is stored Base64-encoded and turned back into UTF-8 text
                // before lookup. GetManifestResourceStream searches only the executing assembly.
                string manifestResourceName = "TXVsdGltZWRpYSQ=";
                byte[] xdata = Convert.FromBase64String(manifestResourceName);
                manifestResourceName = Encoding.UTF8.GetString(xdata, 0, xdata.Length);
                Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResourceName);
                // The decoded bytes become the table that every Get call indexes.
                s_data = TranscoderResourceDecoder.Decode(97L, manifestResourceStream);
            }
        }

        /// <summary>
        /// offset is a byte position in s_data, not a string index. The prefix's top bits pick its
        /// width: 0xxxxxxx gives a 7-bit length in one byte, 10xxxxxx a 14-bit length over two
        /// bytes, and 11xxxxxx a 30-bit length over four, all big-endian. The length counts bytes,
        /// not characters. Example: prefix 0x81 0x04 gives (0x01&lt;&lt;8)|0x04 = 260 bytes, i.e.
        /// 130 characters read from offset+2.
        /// </summary>
        internal static String Get(int offset)
        {
            int len = 0;

            /* string length is encoded in 1, 2, or 4 bytes */
            if ((s_data[offset] & 0x80) == 0) /* 0b0xxxxxxx */
            {
                len = s_data[offset++];
            }
            else if ((s_data[offset] & 0x40) == 0) /* 0b10xxxxxx */
            {
                len = (((int)s_data[offset]) & ~0x80) << 8;
                len |= s_data[offset + 1];
                offset += 2;
            }
            else
            {
                len = (((int)s_data[offset]) & ~0xc0) << 24;
                len |= ((int)s_data[offset + 1]) << 16;
                len |= ((int)s_data[offset + 2]) << 8;
                len |= s_data[offset + 3];
                offset += 4;
            }

            // A zero length returns String.Empty without reading past the prefix.
            if (len < 1)
            {
                return String.Empty;
            }
            else
            {
                string s = System.Text.Encoding.Unicode.GetString(s_data, offset, len);
                // Interning makes equal strings from repeated lookups share one instance.
                return (String.Intern(s));
            }
        }

        /// <summary>
        /// Filled by the static constructor. If decoding throws there, the first use of the class
        /// fails with a TypeInitializationException.
        /// </summary>
        internal static readonly byte[] s_data;
    }


    internal class TranscoderResourceDecoder
    {
        /// <summary>
        /// Both buffers end up as empty, growable MemoryStreams that replace the earlier
        /// NullMemoryStream.Value assignments. The lock object must exist before any Decode(Stream)
        /// call.
        /// </summary>
        static TranscoderResourceDecoder()
        {
            s_decryptBuffer = NullMemoryStream.Value;
            s_inflateBuffer = NullMemoryStream.Value;
            s_decryptCapacity = int.MaxValue;
            s_inflateCapacity = int.MinValue;
            s_decryptBuffer = new MemoryStream(0);
            s_inflateBuffer = new MemoryStream(0);
            s_lock = new object();
        }

        /// <summary>
        /// Returns the text before the first comma of the full name, so "Lib, Version=...,
        /// Culture=neutral" gives "Lib". A name without a comma is returned whole.
        /// </summary>
        private static string GetAssemblyShortName(System.Reflection.Assembly assembly)
        {
            String s = assembly.FullName;

            int commaPos = s.IndexOf(',');
            if (commaPos >= 0)
                s = s.Substring(0, commaPos);

            return s;
        }

        /// <summary>
        /// Parses the 16 hex digits after the PublicKeyToken= label (in either casing) into 8 bytes
        /// in the order they appear. On a little-endian platform, token 0011223344556677 parses to
        /// a long whose bytes Array.Reverse puts back as 00 11 22 33 44 55 66 77. A missing label
        /// or a value starting with n or N yields NullBytes.Value. A parse or range error returns
        /// null.
        /// </summary>
        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
        {
            try
            {
                string s = assembly.FullName;
                int pos = s.IndexOf("PublicKeyToken=");
                if (pos < 0)
                {
                    pos = s.IndexOf("publickeytoken=");
                    if (pos < 0)
                        return NullBytes.Value;
                }
                // Skipping "PublicKeyToken=".
                pos += 15;
                if (s[pos] == 'n' || s[pos] == 'N')
                    return NullBytes.Value;
                var hash = s.Substring(pos, 16);
                var u = long.Parse(hash, System.Globalization.NumberStyles.HexNumber);
                byte[] pkt = BitConverter.GetBytes(u);
                Array.Reverse(pkt);
                return pkt;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Serializes decoding because DecodeCore writes into the two static buffers. It always
        /// passes seed 97.
        /// </summary>
        internal static byte[] Decode(Stream stream)
        {
            lock (s_lock)
            {
                return DecodeCore(97L, stream);
            }
        }

        /// <summary>
        /// Tries the locked path first. Only if a HostProtectionException escapes does it call
        /// DecodeCore directly, without the lock.
        /// </summary>
        internal static byte[] Decode(long seed, Stream stream)
        {
            byte[] data;
            try
            {
                data = Decode(stream);
            }
            catch (System.Security.HostProtectionException)
            {
                data = TranscoderResourceDecoder.DecodeCore(97L, stream);
            }
            return data;
        }

        /// <summary>
        /// Expected layout: three skipped bytes, then one bit-inverted flag byte. In the encrypted
        /// case an 8-byte IV and an 8-byte key follow. The payload runs to the end of the stream.
        /// The stream must support Length and Position.
        /// </summary>
        internal static byte[] DecodeCore(long seed, Stream stream)
        {
            Stream inputStreamClone = stream;
            MemoryStream msClone = NullMemoryStream.Value;

            for (int pos = 1; pos < 4; ++pos)
            {
                stream.ReadByte();
            }

            // After inversion, bit value 2 selects DES decryption and 8 selects inflation; when
            // both are set, the decrypted bytes are inflated. Example: stored 0xF5 inverts to
            // 0x0A, so both steps run. An end-of-stream -1 becomes 0xFFFF, which inverts to 0 and
            // selects neither step.
            ushort flags = (ushort)stream.ReadByte();
            flags = (ushort)~flags;

            if ((flags & 2) != 0)
            {
                var des = new System.Security.Cryptography.DESCryptoServiceProvider();

                byte[] initVector = new byte[8];
                stream.Read(initVector, 0, 8);
                des.IV = initVector;

                byte[] key = new byte[8];
                stream.Read(key, 0, 8);
                bool isZeroKey = true;
                foreach (byte kb in key)
                {
                    if (kb != (byte)0x00)
                    {
                        isZeroKey = false;
                        break;
                    }
                }


                // If the eight key bytes read from the stream are all zero, the key comes from the
                // executing assembly's public key token instead.
                key = isZeroKey ? TranscoderResourceDecoder.GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly()) : key;
                des.Key = key;

                // Writing restarts at the beginning of the shared buffer.
                TranscoderResourceDecoder.s_decryptBuffer.Position = 0L;

                var decryptor = des.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;

                int outputBlockSize = decryptor.OutputBlockSize;

                byte[] outputBlock = new byte[decryptor.OutputBlockSize];
                byte[] inputBlock = new byte[decryptor.InputBlockSize];

                var pos = (int)stream.Position;

                // Whole blocks go through TransformBlock while more than one block remains. The
                // last 1 to 8 bytes go to TransformFinalBlock, which strips padding. Example: with
                // the 20-byte header and Length 44, blocks at 20 and 28 are transformed and the
                // final 8 bytes at 36 are finished.
                for (; pos + inputBlockSize < stream.Length; pos += inputBlockSize)
                {
                    stream.Read(inputBlock, 0, inputBlockSize);
                    int length = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    TranscoderResourceDecoder.s_decryptBuffer.Write(outputBlock, 0, length);
                }

                stream.Read(inputBlock, 0, (int)stream.Length - pos);
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)stream.Length - pos);

                TranscoderResourceDecoder.s_decryptBuffer.Write(finalBlock, 0, finalBlock.Length);

                // The rewound decrypted buffer becomes the input for the inflate step and the
                // default result.
                inputStreamClone = TranscoderResourceDecoder.s_decryptBuffer;
                inputStreamClone.Position = 0L;

                msClone = TranscoderResourceDecoder.s_decryptBuffer;
            }

            if ((flags & 8) != 0)
            {
                TranscoderResourceDecoder.s_inflateBuffer.Position = 0L;


                // DeflateStream expects raw deflate data with no zlib or gzip header.
                var dec = new System.IO.Compression.DeflateStream(inputStreamClone, System.IO.Compression.CompressionMode.Decompress);

                int bufferSize = 1000;
                byte[] buffer = new byte[bufferSize];

                int length;

                // Reads 1000-byte chunks and appends each non-empty one to the shared inflate
                // buffer. It stops after the first read that returns fewer than 1000 bytes.
                do
                {
                    length = dec.Read(buffer, 0, bufferSize);
                    if (length > 0)
                    {
                        TranscoderResourceDecoder.s_inflateBuffer.Write(buffer, 0, length);
                    }
                } while (length >= bufferSize);

                msClone = TranscoderResourceDecoder.s_inflateBuffer;
            }

            // When a step ran, the result is a copy of that step's buffer. Otherwise msClone still
            // holds NullMemoryStream.Value; when that is null, the bytes from the current position
            // to the end are returned as read.
            if (msClone != null)
            {
                return msClone.ToArray();
            }
            else
            {
                byte[] bytes = new byte[stream.Length - stream.Position];
                stream.Read(bytes, 0, bytes.Length);
                return bytes;
            }

        }

        private static readonly object s_lock;
        private static readonly int s_decryptCapacity;

        private static readonly int s_inflateCapacity; 
        
        /// <summary>
        /// Shared by all decodes. ToArray copies their contents out, so callers receive arrays
        /// rather than these streams.
        /// </summary>
        private static readonly MemoryStream s_decryptBuffer;
        private static readonly MemoryStream s_inflateBuffer;
        private static readonly byte s_reserved;
    }

    #region CASTS

    /// <summary>
    /// Thin cast helpers. The as-based ones return null for a non-matching object. EncodeParamsCast
    /// uses a direct cast and throws InvalidCastException instead.
    /// </summary>
    internal sealed class MediaBodyCast
    {
        internal static TUX From(object value)
        {
            return value as TUX;
        }
    }
    internal sealed class TranscoderDateTimeReset
    {
        internal static void Reset(ref System.DateTime value)
        {
            value = default(System.DateTime);
        }
    }
    internal sealed class StringConcat2
    {
        internal static string Join(string first, string second)
        {
            return first + second;
        }
    }
    internal sealed class EncodeParamsCast
    {
        internal static JXP From(object value)
        {
            return (JXP)value;
        }
    }
    internal sealed class MediaFileCast
    {
        internal static FUX From(object value)
        {
            return (value as FUX);
        }
    }
    /// <summary>
    /// Array lengths are never negative, so the UInt32 conversion keeps the value.
    /// </summary>
    internal sealed class TranscoderByteArrayLength
    {
        internal static nuint Of(byte[] bytes)
        {
            return (UInt32)bytes.Length;
        }
    }
    internal sealed class MediaArrayFactory
    {
        internal static KDN[] Create(int length)
        {
            KDN[] medias = new KDN[length];
            return medias;
        }
    }
    internal sealed class ComObjectAliveCast
    {
        internal static Syromex.COM.IComObjectAlive From(object value)
        {
            return value as Syromex.COM.IComObjectAlive;
        }
    }
    internal sealed class TranscoderDateTimeInequality
    {
        internal static bool AreDifferent(System.DateTime first, System.DateTime second)
        {
            return first != second;
        }
    }
    internal sealed class StringConcat3
    {
        internal static string Join(string first, string second, string third)
        {
            return first + second + third;
        }
    }
    /// <summary>
    /// Static holders whose Value fields serve as placeholder values elsewhere, such as
    /// NullState.Value as progress user state and NullBytes.Value when no public key token is
    /// found.
    /// </summary>
    internal sealed class NullEvent
    { 
        internal static System.Threading.AutoResetEvent Value;
    }
    internal sealed class NullTranscoder
    { 
        internal static RVR Value;
    }
    internal sealed class NullBytes
    { 
        internal static byte[] Value;
    }
    internal sealed class NullState
    { 
        internal static object Value;
    }
    internal sealed class NullNotify
    { 
        internal static YVR Value;
    }
    internal sealed class NullMemoryStream
    { 
        internal static System.IO.MemoryStream Value;
    }
    #endregion CASTS
}
