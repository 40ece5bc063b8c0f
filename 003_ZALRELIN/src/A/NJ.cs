/*
 * Decodes a framed byte stream. It skips three bytes, reads one flag byte, then optionally
 * DES-decrypts and optionally inflates the rest, and returns the result as a new array. Both steps
 * write into static memory streams shared by all calls, so DecryptB holds a lock for the whole
 * decode. DecryptC tries DecryptB and, if that throws HostProtectionException, calls DecryptCore
 * without the lock. The DES key comes from the stream unless it is all zero, in which case the
 * assembly's public key token is used instead.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Reflection;

namespace A
{
    internal class NJ
    {
        static readonly object _decodeLockObject = new object();

        static readonly MemoryStream _cachedOutputMemStream = new MemoryStream(0);
        static readonly MemoryStream _cachedInputMemStream = new MemoryStream(0);

        /// <summary>
        /// Reads a buffer of encoded data from the specified stream.
        /// </summary>
        /// <param name="stream">
        /// The stream containing the encoded data.</param>
        /// <returns>
        /// The decoded data.</returns>
        internal static byte[] DecryptB(Stream stream)
        {
            byte[] result;

            // The lock covers the whole decode, including the ToArray copy, so the shared static
            // streams cannot be rewritten by another locked call before this result is taken.
            lock (_decodeLockObject)
            {
                result = DecryptCore(97, stream);
            }

            return result;
        }

        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string name = assembly.FullName;
                int index = name.IndexOf("PublicKeyToken=");
                if (index < 0)
                    index = name.IndexOf("publickeytoken=");
                if (index < 0)
                    return null;
                // 15 is the length of "PublicKeyToken=", so index now points at the token text.
                // Text starting with n or N means the token is null.
                index += 15;
                if (name[index] == 'n' || name[index] == 'N')
                    return null;
                // Example: the text 0123456789abcdef parses to one long. On a little-endian
                // machine GetBytes yields ef cd ab 89 67 45 23 01, and reversing restores the
                // text's order.
                string token = name.Substring(index, 16);
                long l = long.Parse(token, System.Globalization.NumberStyles.HexNumber);
                byte[] pkt = BitConverter.GetBytes(l);
                Array.Reverse(pkt);
                return pkt;
            }
            catch { }
            return null;
        }

        internal static byte[] DecryptC(long codedSizeHint, Stream stream)
        {
            try
            {
                return DecryptB(stream);
            }
            catch (System.Security.HostProtectionException)
            {
                return DecryptCore(97, stream);
            }
        }

        internal static byte[] DecryptCore(long codedSizeHint, Stream stream)
        {
            MemoryStream ms = null;
            // The loop runs for i = 1, 2, 3, so three leading bytes are read and discarded.
            for (int i = 1; i < 4; i++) stream.ReadByte();

            ushort flags = (ushort)stream.ReadByte();
            // The flag byte is stored inverted. Example: 0xF5 becomes 0xFF0A, which has bits 0x02
            // and 0x08 set, so the data is decrypted and then inflated.
            flags = (ushort)~flags;

            var buffer = stream;

            if ((flags & 0x02) != 0)//encrypted
            {
                var des = new DESCryptoServiceProvider();

                byte[] iv = new byte[8];

                stream.Read(iv, 0, 8);
                des.IV = iv;

                byte[] key = new byte[8];

                var read = stream.Read(key, 0, 8);
                bool isALLZero = true;
                foreach (var b in key)
                {
                    if (b != (byte)0x00)
                    {
                        isALLZero = false;
                        break;
                    }

                }
                // When all eight key bytes are zero, the key is taken from the executing
                // assembly's public key token instead.
                if (isALLZero)
                    key = GetPublicKeyToken(Assembly.GetExecutingAssembly());

                des.Key = key;

                _cachedInputMemStream.SetLength(0);
                // Create the transform one time only.
                ICryptoTransform transform = des.CreateDecryptor();
                int inSize = (int)transform.InputBlockSize;
                int outSize = (int)transform.OutputBlockSize;
                byte[] outBuf = new byte[transform.OutputBlockSize];
                byte[] inBuf = new byte[transform.InputBlockSize];

                // Uses Position and Length, so the stream must be seekable. Example: header 4, IV
                // 8 and key 8 leave the position at 20. With length 44, blocks at 20 and 28 are
                // decrypted, and the loop stops at 36 because 36 + 8 is not below 44.
                int index = (int)stream.Position;
                while ((index + inSize) < stream.Length)
                {

                    read = stream.Read(inBuf, 0, inSize);
                    int count = transform.TransformBlock(inBuf, 0, inSize, outBuf, 0);
                    _cachedInputMemStream.Write(outBuf, 0, count);
                    index += inSize;
                }

                // The remaining bytes, at most one block (the full block at 36 in that example),
                // go through TransformFinalBlock, which handles the final padding.
                read = stream.Read(inBuf, 0, (int)(stream.Length - index));
                byte[] tmp = transform.TransformFinalBlock(inBuf, 0, (int)(stream.Length - index));
                _cachedInputMemStream.Write(tmp, 0, (int)tmp.Length);

                buffer = _cachedInputMemStream;
                buffer.Position = 0;

                ms = _cachedInputMemStream;
            }

            if ((flags & 0x08) != 0)
            {
                _cachedOutputMemStream.SetLength(0);

                // Decompress the byte array
                DeflateStream df = new DeflateStream(buffer,
                      CompressionMode.Decompress);
                var count = 1000;
                var datas = new byte[count];
                int readBytes;
                // Reads in 1000-byte chunks from the decrypted buffer or the original stream, and
                // stops after the first read that returns fewer than 1000 bytes.
                do
                {
                    readBytes = df.Read(datas, 0, count);
                    if (readBytes > 0)
                        _cachedOutputMemStream.Write(datas, 0, readBytes);
                } while (readBytes >= count);

                ms = _cachedOutputMemStream;
            }


            // With neither flag set, ms stays null and the rest of the original stream is returned
            // unchanged.
            if (ms != null)
                return ms.ToArray();

            //return stream as-is
            byte[] datasAsIs = new byte[stream.Length - stream.Position];
            stream.Read(datasAsIs, 0, datasAsIs.Length);

            return datasAsIs;
        }
    }
}
