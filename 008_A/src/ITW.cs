/*
 * Unpacks a byte payload from a stream that starts with a small header: three bytes are skipped,
 * and the fourth holds flags stored complemented. Those flags select DES decryption, deflate
 * decompression, both in that order, or neither. Decrypted and inflated data go into two static
 * MemoryStream buffers that every call shares, so the entry point I(Stream) holds a static lock
 * for the whole unpack. The DES IV and key are read from the stream right after the header.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
namespace A
{
    internal class ITW
    {
        /// <summary>
        /// Guards the two shared buffers; each caller of I(Stream) holds it for the whole unpack.
        /// </summary>
        private static readonly object syncRoot;

        private static readonly int decryptCapacity;
        private static readonly int inflateCapacity;
        private static readonly MemoryStream decryptBuffer;
        private static readonly MemoryStream inflateBuffer;
        private static readonly byte reserved;
        static ITW()
        {
            ITW.decryptBuffer = YHW.I;
            ITW.inflateBuffer = YHW.I;
            decryptCapacity = int.MaxValue;
            inflateCapacity = int.MinValue;
            // Each buffer starts at capacity zero and grows as writes extend it.
            ITW.decryptBuffer = new MemoryStream(0);
            ITW.inflateBuffer = new MemoryStream(0);
            ITW.syncRoot = new object();
        }

        // Methods
        public ITW()
        {
        }

        /// <summary>
        /// Keeps the simple name, which is the text before the first comma of the display name, or
        /// the whole string when there is no comma.
        /// </summary>
        private static string GetAssemblyName(Assembly assembly)
        {
            string fullName = assembly.FullName;
            int num = fullName.IndexOf(',');
            if (num >= 0)
            {
                fullName = fullName.Substring(0, num);
            }
            return fullName;
        }

        /// <summary>
        /// Pulls the 8-byte public key token out of the assembly's display name. Returns EHW.I when
        /// the name has no token or the token is null, and returns null when parsing throws.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string fullName = assembly.FullName;
                int num = fullName.IndexOf("PublicKeyToken=");
                if (num < 0)
                {
                    num = fullName.IndexOf("publickeytoken=");
                }
                if (num < 0)
                {
                    return EHW.I;
                }
                // Skips past the 15-character marker so that num points at the first token
                // character.
                num += 15;
                // A token written as null starts with n, so there are no bytes to return.
                if (fullName[num] == 'n' || fullName[num] == 'N')
                {
                    return EHW.I;

                }
                // The token is 16 hex digits; long.Parse with HexNumber accepts all 16 even when
                // the top bit is set, and then yields a negative long.
                string value = fullName.Substring(num, 16);
                long value2 = long.Parse(value, System.Globalization.NumberStyles.HexNumber);
                byte[] bytes = BitConverter.GetBytes(value2);
                // On a little-endian machine GetBytes puts the low byte first, so reversing
                // restores text order: token 0123456789abcdef becomes bytes 01 23 45 67 89 ab cd
                // ef.
                Array.Reverse(bytes);
                return bytes;

            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Serializes use of the shared static buffers, because two concurrent unpacks would
        /// overwrite each other's output.
        /// </summary>
        internal static byte[] I(Stream stream)
        {
            byte[] array;
            object obj = syncRoot;
            System.Threading.Monitor.Enter(obj);
            try
            {
                array = ITW.Z(97L, stream);
            }
            finally
            {
                System.Threading.Monitor.Exit(obj);
            }
            return array;
        }

        /// <summary>
        /// Tries the locked path first and unpacks without the lock only when that path throws
        /// HostProtectionException.
        /// </summary>
        internal static byte[] I(long seed, Stream stream)
        {
            try
            {
                return ITW.I(stream);
            }
            catch (System.Security.HostProtectionException)
            {
                return ITW.Z(97L, stream);
            }
        }

        internal static byte[] Z(long seed, Stream str)
        {
            Stream source = str;
            MemoryStream result = YHW.I;
            // Discards the first three header bytes; the fourth, read next, carries the flags.
            for (int i = 1; i < 4; i++)
            {
                int skipped = str.ReadByte();
            }
            // The flag byte is stored complemented. A stored 0xF5 becomes 0xFF0A here, which has
            // bit 2 and bit 8 set, so that payload is decrypted and then inflated.
            ushort flags = (ushort)str.ReadByte();
            flags = (ushort)~flags;
            if ((flags & 2) != 0)
            {
                // When this bit is set, the flag byte is followed by an 8-byte IV, an 8-byte key,
                // and then DES ciphertext up to the end of the stream.
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] iv = QHW.I(8);
                str.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = QHW.I(8);
                str.Read(key, 0, 8);
                // If every key byte read is zero, the key comes from the executing assembly's
                // public key token instead.
                bool emptyKey = true;
                for (int j = 0; j < (int)NHW.I(key); j++)
                {
                    byte b = key[j];
                    if (b != 0)
                    {
                        emptyKey = false;
                        break;
                    }
                }
                if (emptyKey)
                {
                    key = ITW.GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                des.Key = key;
                if (decryptBuffer == null)
                {
                    if (decryptCapacity == int.MaxValue)
                    {
                        decryptBuffer.Capacity = (int)str.Length;
                    }
                    else
                    {
                        decryptBuffer.Capacity = decryptCapacity;
                    }
                }
                // Writing restarts at the front of the reused buffer.
                decryptBuffer.Position = 0L;
                ICryptoTransform decryptor = des.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;
                int outputBlockSize = decryptor.OutputBlockSize;
                byte[] output = QHW.I(decryptor.OutputBlockSize);
                byte[] input = QHW.I(decryptor.InputBlockSize);
                // Feeds whole blocks while more bytes lie past the current block, and leaves the
                // last block for TransformFinalBlock. With 8-byte blocks, ciphertext from position
                // 20 to length 44 gives loop blocks at 20 and 28, then a final 8 bytes from 36.
                int position = (int)str.Position;
                while (position + inputBlockSize < str.Length)
                {
                    str.Read(input, 0, inputBlockSize);
                    int written = decryptor.TransformBlock(input, 0, inputBlockSize, output, 0);
                    decryptBuffer.Write(output, 0, written);
                    position += inputBlockSize;
                }
                str.Read(input, 0, (int)(str.Length - position));
                // The final transform handles the last block and strips the padding; its output is
                // appended after the block output.
                byte[] finalBlock = decryptor.TransformFinalBlock(input, 0, (int)(str.Length - position));
                decryptBuffer.Write(finalBlock, 0, (int)NHW.I(finalBlock));
                // Later steps read from the decrypted data, rewound to its start.
                source = decryptBuffer;
                source.Position = 0L;
                result = decryptBuffer;
            }
            // The deflate step reads from source, which is the decrypted buffer when bit 2 was set
            // and the original stream otherwise.
            if ((flags & 8) != 0)
            {
                if (inflateBuffer == null)
                {
                    if (inflateCapacity == int.MinValue)
                    {
                        inflateBuffer.Capacity = (int)source.Length * 2;
                    }
                    else
                    {
                        inflateBuffer.Capacity = inflateCapacity;
                    }
                }
                inflateBuffer.Position = 0L;
                DeflateStream inflater = new DeflateStream(source, CompressionMode.Decompress);
                int chunkSize = 1000;
                byte[] chunk = QHW.I(chunkSize);
                int read;
                // Reads 1000-byte chunks until a read returns fewer bytes than the chunk size;
                // 2500 inflated bytes take reads of 1000, 1000 and 500.
                do
                {
                    read = inflater.Read(chunk, 0, chunkSize);
                    if (read > 0)
                    {
                        inflateBuffer.Write(chunk, 0, read);
                    }
                }
                while (read >= chunkSize);
                result = inflateBuffer;
            }
            // When either step ran, result refers to the buffer holding the last step's output,
            // and ToArray copies it out.
            if (result != null)
            {
                return result.ToArray();
            }
            // Otherwise the bytes after the header are returned as read; the checked cast throws
            // OverflowException if more than int.MaxValue bytes remain.
            byte[] remaining = QHW.I(checked((int)unchecked(str.Length - str.Position)));
            str.Read(remaining, 0, (int)NHW.I(remaining));
            return remaining;
        }
    }
}
