using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace A {
    #region CommonUtilities
    // * Helpers *
    internal class CBO
    {
        /// <summary>
        /// Guards the two shared static buffers below, which Z clears and refills on every call.
        /// </summary>
        static readonly object syncRoot;
        private static readonly System.IO.MemoryStream decryptBuffer;
        private static readonly System.IO.MemoryStream inflateBuffer;
        /// <summary>
        /// Both buffers start empty and are reused across calls, so the contents of one result are
        /// overwritten by the next decode.
        /// </summary>
        static CBO()
        {
            decryptBuffer = new System.IO.MemoryStream(0);
            inflateBuffer = new System.IO.MemoryStream(0);
            syncRoot = new object();
        }

        public CBO ()
		{

		}

        /// <summary>
        /// Reads the PublicKeyToken value from the assembly's display name and returns it as 8
        /// bytes in the order they are written there, for example "0123456789abcdef" gives 01 23 45
        /// 67 89 ab cd ef.
        /// </summary>
        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
        {
            try
            {
                string fullName = assembly.FullName;
                // Both capitalisations are tried because the name is searched with a
                // case-sensitive IndexOf.
                int index = fullName.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = fullName.IndexOf("publickeytoken=");
                }
                if (index < 0)
                {
                    // A name without any token returns BVO.I instead of null.
                    return BVO.I;
                }
                // Skips the 15 characters of "PublicKeyToken=" so the index points at the value.
                index += 15;
                // An unsigned assembly shows its token as "null", detected here by the first
                // letter.
                if ('n' == fullName[index] || 'N' == fullName[index])
                {
                    return BVO.I;
                }
                // A token is always 16 hex digits, which is 8 bytes and fits in a long.
                string value = fullName.Substring(index, 16);
                long result = long.Parse(value, System.Globalization.NumberStyles.HexNumber);
                byte[] bytes = BitConverter.GetBytes(result);
                // BitConverter writes the long least significant byte first on little-endian
                // machines, so the bytes are reversed to match the text order.
                Array.Reverse(bytes);
                return bytes;
            }
            catch
            {
            }
            // Any parse or range failure ends up here, so callers can get null as well as BVO.I.
            return null;
        }

        /// <summary>
        /// Serialises decoding, because Z writes into the shared static buffers and two concurrent
        /// calls would mix their output.
        /// </summary>
        internal static byte[] I(System.IO.Stream stream)
        {
            byte[] result;
            object obj;
            System.Threading.Monitor.Enter(obj = syncRoot);
            try
            {
                result = Z(97L, stream);
            }
            finally
            {
                System.Threading.Monitor.Exit(obj);
            }
            return result;
        }

        internal static byte[] I(long seed, System.IO.Stream stream)
        {
            try
            {
                return CBO.I(stream);
            }
            catch (System.Security.HostProtectionException)
            {
                return CBO.Z(97L, stream);
            }
        }

        /// <summary>
        /// Stream layout: 3 skipped bytes, then one flags byte, then an optional 8-byte IV and
        /// 8-byte key, then the payload. Bit 2 of the inverted flags means DES-encrypted, and bit 8
        /// means deflate-compressed. The bytes are read from the stream's current position.
        /// </summary>
        internal static byte[] Z(long seed, System.IO.Stream stream)
        {
            System.IO.Stream source = stream;
            System.IO.MemoryStream memoryStream = DXO.I;
            // Starting at 1 and stopping before 4 discards exactly 3 header bytes.
            for (int i = 1; i < 4; i++)
            {
                stream.ReadByte();
            }
            ushort flags = (ushort)stream.ReadByte();
            // The flags are stored inverted. For example, a stored 0xF5 becomes 0xFF0A, which sets
            // both bit 2 and bit 8, so the data is decrypted and then inflated.
            flags = (ushort)~flags;
            if ((flags & 2) != 0)
            {
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                byte[] iv = QVO.I(8);
                // The IV and key are read from the stream itself, in that order, before the
                // ciphertext.
                stream.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = QVO.I(8);
                stream.Read(key, 0, 8);
                // An all-zero stored key means the key is the executing assembly's public key
                // token instead.
                bool keyIsEmpty = true;
                byte[] keyBytes = key;
                for (int j = 0; j < (int)OVO.I(keyBytes); j++)
                {
                    byte b = keyBytes[j];
                    if (0 != b)
                    {
                        keyIsEmpty = false;
                        break;
                    }
                }
                if (keyIsEmpty)
                {
                    key = GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
                }
                // A DES key must be 8 bytes, so the token fallback only works for a signed
                // assembly.
                des.Key = key;
                decryptBuffer.SetLength(0L);
                System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;
                byte[] outputBlock = QVO.I(decryptor.OutputBlockSize);
                byte[] inputBlock = QVO.I(decryptor.InputBlockSize);
                // All blocks except the last go through TransformBlock. The remainder, which may
                // be a full block, goes to TransformFinalBlock so the padding is removed.
                int position = (int)stream.Position;
                while (position + inputBlockSize < stream.Length)
                {
                    stream.Read(inputBlock, 0, inputBlockSize);
                    int count = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    decryptBuffer.Write(outputBlock, 0, count);
                    position += inputBlockSize;
                }
                stream.Read(inputBlock, 0, (int)(stream.Length - position));
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(stream.Length - position));
                decryptBuffer.Write(finalBlock, 0, (int)OVO.I(finalBlock));
                // Rewinds the decrypted buffer so that the inflate step, when set, reads the
                // plaintext from the start.
                source = decryptBuffer;
                source.Position = 0L;
                memoryStream = decryptBuffer;
            }
            if ((flags & 8) != 0)
            {
                inflateBuffer.SetLength(0L);
                // Inflates from the decrypted buffer when bit 2 was set, and otherwise directly
                // from the input stream at its current position.
                System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(source, System.IO.Compression.CompressionMode.Decompress);
                int bufferSize = 1000;
                byte[] buffer = QVO.I(bufferSize);
                int read;
                do
                {
                    read = deflateStream.Read(buffer, 0, bufferSize);
                    if (0 < read)
                    {
                        inflateBuffer.Write(buffer, 0, read);
                    }
                }
                while (read >= bufferSize);
                memoryStream = inflateBuffer;
            }
            // When neither flag took effect, the result depends on DXO.I. If it is null, the rest
            // of the stream is returned as read.
            if (memoryStream != null)
            {
                return memoryStream.ToArray();
            }
            byte[] remaining = QVO.I((int)(stream.Length - stream.Position));
            stream.Read(remaining, 0, (int)OVO.I(remaining));
            return remaining;
        }

    }
	#endregion
}
