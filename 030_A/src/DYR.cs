/*
 * Turns a stream with a four-byte header into plain bytes, DES-decrypting and then inflating the
 * payload as flag bits in that header select. Results build up in two shared static MemoryStream
 * buffers, so the public path holds syncRoot for the whole call. The overload taking a marker
 * falls back to an unlocked call when HostProtectionException is raised. LYR uses this class to
 * unpack its manifest resource.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Threading;

namespace A
{
    internal class DYR
    {
        /// <summary>
        /// Serialises use of the two shared buffers in I(Stream).
        /// </summary>
        private static readonly object syncRoot;

        /// <summary>
        /// Shared by every call; Z rewinds it to position 0 before writing and does not shorten it.
        /// </summary>
        private static readonly MemoryStream decryptBuffer;

        private static readonly MemoryStream inflateBuffer;

        static DYR()
        {
            DYR.decryptBuffer = new MemoryStream(0);
            DYR.inflateBuffer = new MemoryStream(0);
            DYR.syncRoot = new object();
        }

        /// <summary>
        /// Returns the 16 hex digits after "PublicKeyToken=" or "publickeytoken=" in the assembly's
        /// full name as 8 bytes in text order. The digits are parsed as a long, and reversing
        /// BitConverter's output on a little-endian machine restores text order. Example: token
        /// 0011223344556677 gives bytes 00 11 22 33 44 55 66 77. A token starting with n or N, as
        /// in "null", or a name with no token gives FFR.I, and any exception gives null.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            byte[] numArray;
            try
            {
                string fullName = assembly.FullName;
                int num = fullName.IndexOf("PublicKeyToken=");
                if (num < 0)
                {
                    num = fullName.IndexOf("publickeytoken=");
                }
                if (num >= 0)
                {
                    // Skips the 15 characters of the "PublicKeyToken=" text itself.
                    num += 15;
                    if (fullName[num] != 110)
                    {
                        if (fullName[num] != 78)
                        {
                            string str = fullName.Substring(num, 16);
                            long num1 = long.Parse(str, System.Globalization.NumberStyles.HexNumber);
                            byte[] bytes = BitConverter.GetBytes(num1);
                            Array.Reverse(bytes);
                            return bytes;
                        }
                    }
                    return FFR.I;
                }
                else
                {
                    return FFR.I;
                }
            }
            catch
            {
            }
            numArray = null;
            return numArray;
        }

        /// <summary>
        /// Runs Z under syncRoot, so only one thread at a time writes the shared buffers; Z does
        /// not read the 97 passed to it.
        /// </summary>
        internal static byte[] I(Stream input)
        {
            byte[] numArray;
            object obj;
            Monitor.Enter(obj = DYR.syncRoot);
            try
            {
                numArray = DYR.Z(97L, input);
            }
            finally
            {
                Monitor.Exit(obj);
            }
            return numArray;
        }

        /// <summary>
        /// Tries the locked path first; if that call raises HostProtectionException, Z is called
        /// again directly without the lock. The marker argument is not read.
        /// </summary>
        internal static byte[] I(long marker, Stream input)
        {
            byte[] numArray;
            try
            {
                numArray = DYR.I(input);
            }
            catch (HostProtectionException)
            {
                numArray = DYR.Z(97L, input);
            }
            return numArray;
        }

        internal static byte[] Z(long marker, Stream input)
        {
            Stream current = input;
            MemoryStream result = null;
            // Skips three header bytes; the fourth holds the flags in complemented form. Example:
            // a stored 0xF5 complements to 0xFF0A, so bit 2 (decrypt) and bit 8 (inflate) are both
            // set. At end of stream ReadByte returns -1, which casts to 0xFFFF and complements to
            // 0, selecting neither step.
            for (int k = 1; k < 4; k++)
            {
                input.ReadByte();
            }
            ushort flags = (ushort)input.ReadByte();
            flags = (ushort)(~flags);
            if ((flags & 2) != 0)
            {
                // DES takes an 8-byte IV and then an 8-byte key, both read straight after the flag
                // byte.
                DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
                byte[] iv = OYR.I(8);
                input.Read(iv, 0, 8);
                dESCryptoServiceProvider.IV = iv;
                byte[] key = OYR.I(8);
                input.Read(key, 0, 8);
                // If every key byte is zero, the key comes from the executing assembly's public
                // key token instead.
                bool isEmptyKey = true;
                for (int index = 0; index < (int)XYR.I(key); index++)
                {
                    if (0 != key[index])
                    {
                        isEmptyKey = false;
                        break;
                    }
                }
                if (isEmptyKey)
                {
                    key = DYR.GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                dESCryptoServiceProvider.Key = key;
                DYR.decryptBuffer.Position = (long)0;
                ICryptoTransform decryptor = dESCryptoServiceProvider.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;
                byte[] outputBuffer = OYR.I(decryptor.OutputBlockSize);
                byte[] inputBuffer = OYR.I(decryptor.InputBlockSize);
                // Whole blocks go through TransformBlock while more than one block remains, and
                // the last 1 to 8 bytes go to TransformFinalBlock. Example: payload from position
                // 20 in a 44-byte stream with 8-byte blocks sends bytes 20 to 35 as two blocks and
                // 36 to 43 as the final block.
                int position = (int)input.Position;
                while ((long)(position + inputBlockSize) < input.Length)
                {
                    input.Read(inputBuffer, 0, inputBlockSize);
                    int written = decryptor.TransformBlock(inputBuffer, 0, inputBlockSize, outputBuffer, 0);
                    DYR.decryptBuffer.Write(outputBuffer, 0, written);
                    position += inputBlockSize;
                }
                input.Read(inputBuffer, 0, (int)(input.Length - (long)position));
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBuffer, 0, (int)(input.Length - (long)position));
                DYR.decryptBuffer.Write(finalBlock, 0, (int)XYR.I(finalBlock));
                // The decrypted bytes become the input of the inflate step, read from the start.
                current = DYR.decryptBuffer;
                current.Position = (long)0;
                result = DYR.decryptBuffer;
            }
            if ((flags & 8) != 0)
            {
                // Inflates from the decrypted buffer, or from input itself when the decrypt flag
                // was clear.
                DYR.inflateBuffer.Position = (long)0;
                DeflateStream deflateStream1 = new DeflateStream(current, CompressionMode.Decompress);
                int bufferSize = 1000;
                byte[] buffer = OYR.I(bufferSize);
                int read;
                // Reading stops at the first read that returns fewer than 1000 bytes.
                do
                {
                    read = deflateStream1.Read(buffer, 0, bufferSize);
                    if (read > 0)
                    {
                        DYR.inflateBuffer.Write(buffer, 0, read);
                    }
                }
                while (read >= bufferSize);
                result = DYR.inflateBuffer;
            }
            // Returns the buffer of the last step that ran; with neither flag set, the unread tail
            // of input is returned as it stands.
            if (result != null)
            {
                return result.ToArray();
            }
            byte[] remaining = OYR.I((int)checked(input.Length - input.Position));
            input.Read(remaining, 0, (int)XYR.I(remaining));
            return remaining;
        }
    }
}
