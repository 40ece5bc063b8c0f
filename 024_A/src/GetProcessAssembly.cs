/*
 * CDN loads a byte table once from a manifest resource of this assembly, using FDN, and its
 * I(offset) reads a length-prefixed UTF-16 string from that table. FDN.Z skips a header from the
 * resource stream, then may DES-decrypt and may deflate-decompress the rest, in that order. It
 * works through two static MemoryStreams shared between calls. FDN.I(Stream) runs Z under a lock,
 * and FDN.I(version, source) calls Z directly when taking that lock throws
 * HostProtectionException.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace A
{
    class CDN
    {
        internal readonly static Byte[] j;

        static CDN()
        {
            if (j == null)
            {
                //StreamHelper$
                String name = "U3RyZWFtSGVscGVyJA==";
                // The resource name is stored Base64-encoded and turned into text with UTF-8
                // before the lookup.
                Byte[] bytes = Convert.FromBase64String(name);
                name = Encoding.UTF8.GetString(bytes, 0, bytes.Length);

                Stream resource = Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(name);
                j = FDN.I(0x61, resource);
            }
        }

        internal static String I(Int32 offset)
        {
            Int32 length = 0;
            // Length prefix with the high bit clear is one byte, 0 to 127; for example 0x05 gives
            // 5 bytes of text starting at offset+1.
            if ((j[offset] & 0x80) == 0)
            {
                length = j[offset];
                offset++;
            }
            else if ((j[offset] & 0x40) == 0)
            {
                // High bits 10 mean a two-byte big-endian length; for example 0x81 0x02 gives
                // (0x01 << 8) | 0x02 = 258.
                length = (j[offset] & 0x7F) << 8;
                length |= j[offset + 1];

                offset += 2;
            }
            else
            {
                // High bits 11 mean a four-byte big-endian length from the low 30 bits; for
                // example 0xC0 0x00 0x01 0x00 gives 256.
                length = (j[offset] & 0x3F) << 24;
                length |= j[offset + 1] << 16;
                length |= j[offset + 2] << 8;
                length |= j[offset + 3];

                offset += 4;
            }

            // A zero length returns the empty string without reading text.
            if (length < 1)
                return String.Empty;

            // The length counts bytes, not characters, because Encoding.Unicode is UTF-16: 10
            // bytes yield 5 characters. Interning makes equal results share one string instance.
            String text = Encoding.Unicode.GetString(j, offset, length);
            return String.Intern(text);
        }
    }

    internal class FDN
    {
        #region 字段

        /// <summary>
        /// The two buffers are static and reused by every call to Z, so calls must not overlap;
        /// syncRoot guards this in I(Stream).
        /// </summary>
        private readonly static Object syncRoot; //同步对象
        private readonly static Int32 decryptCapacity;
        private readonly static Int32 inflateCapacity;
        private readonly static MemoryStream
            decryptBuffer = XWN.I, inflateBuffer = XWN.I;

        /// <summary>
        /// The static constructor runs after the field initializers, so both buffers end up as new
        /// empty MemoryStreams, and the capacities hold MaxValue and MinValue.
        /// </summary>
        static FDN()
        {
            decryptCapacity = Int32.MaxValue;
            inflateCapacity = Int32.MinValue;
            decryptBuffer = new MemoryStream(0);
            inflateBuffer = new MemoryStream(0);

            syncRoot = new Object();
        }

        #endregion 字段

        #region 私有

        /// <summary>
        /// Takes the 16 hex digits after "PublicKeyToken=" in the full name and returns them as 8
        /// bytes in written order on a little-endian machine. For example "0123456789abcdef" parses
        /// to 0x0123456789abcdef, which GetBytes gives as ef..01 and Reverse turns back to 01 23 45
        /// 67 89 ab cd ef.
        /// </summary>
        private static Byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                String name = assembly.FullName;
                Int32 index = name.IndexOf("PublicKeyToken=");

                if (index < 0)
                    index = name.IndexOf("publickeytoken=");
                if (index < 0)
                    return NWN.I;

                index = index + 15;

                // A token written as null starts with n or N; this and a missing token return
                // NWN.I, while any exception in parsing returns null.
                if (name[index] == 'n' || name[index] == 'N') //null
                    return NWN.I;

                String hex = name.Substring(index, 16);
                Int64 value = Int64.Parse(hex, System.Globalization.NumberStyles.HexNumber);
                Byte[] token = BitConverter.GetBytes(value);

                Array.Reverse(token);
                return token;
            }
            catch { }
            return null;
        }

        #endregion 私有

        #region 读取资源

        /// <summary>
        /// Z mutates the shared buffers, so it runs under syncRoot.
        /// </summary>
        internal static Byte[] I(Stream source)
        {
            Byte[] data;

            lock (syncRoot)
                data = Z(0x61, source);

            return data;
        }

        /// <summary>
        /// Both paths pass 0x61 to Z, whatever version is given.
        /// </summary>
        internal static Byte[] I(Int64 version, Stream source)
        {
            try
            {
                return I(source);
            }
            catch (HostProtectionException)
            {
                return Z(0x61, source);
            }
        }

        internal static Byte[] Z(Int64 version, Stream source)
        {
            Stream input = source;
            MemoryStream output = XWN.I;
            Int32 index;

            //丢弃属性数据
            for (index = 1; index < 4; index++)
            {
                source.ReadByte();
            }

            // The header is three discarded bytes and a flag byte that is bit-inverted. Bit 0x2
            // selects DES decryption and bit 0x8 deflate decompression. For example a stored 0xF5
            // inverts to 0xFF0A, which sets both bits.
            UInt16 flags = (UInt16)source.ReadByte();
            flags = (UInt16)(~flags);

            //解密载入，采用DES算法
            if ((flags & 0x2) != 0x00)
            {
                // The 8-byte IV and then the 8-byte key are read straight from the stream after
                // the header.
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                //读取初始向量IV（8字节）
                Byte[] iv = WLN.I(8);
                source.Read(iv, 0, 8);
                des.IV = iv;


                //读取密钥（8字节）
                Byte[] key = WLN.I(8);
                source.Read(key, 0, 8);

                Boolean emptyKey = true;
                for (Int32 i = 0; i < QLN.I(key); i++)
                {
                    Byte value = key[i];
                    if (value != 0)
                    {
                        emptyKey = false;
                        break;
                    }
                }

                // When all 8 key bytes read are zero, the key comes from the executing assembly's
                // public key token.
                if (emptyKey)
                    key = GetPublicKeyToken(Assembly.GetExecutingAssembly());

                des.Key = key;


                //解密数据
                if (decryptBuffer == null)
                {
                    if (decryptCapacity == Int32.MaxValue)
                        decryptBuffer.Capacity = (Int32)source.Length;
                    else
                        decryptBuffer.Capacity = decryptCapacity;
                }

                // Writing restarts at position 0 of the shared buffer.
                decryptBuffer.Position = 0;

                ICryptoTransform decryptor = des.CreateDecryptor();
                Int32 inputBlockSize = decryptor.InputBlockSize;
                Int32 outputBlockSize = decryptor.OutputBlockSize;

                Byte[]
                    outputBlock = WLN.I(decryptor.OutputBlockSize),
                    inputBlock = WLN.I(decryptor.InputBlockSize);

                // Whole blocks are transformed only while more than one block remains, so the last
                // block goes to TransformFinalBlock, which removes the padding. For example, 24
                // bytes in 8-byte blocks send two blocks through the loop and the last 8 bytes
                // through TransformFinalBlock.
                Int32 position = (Int32)source.Position;

                while (position + inputBlockSize < source.Length)
                {
                    source.Read(inputBlock, 0, inputBlockSize);
                    Int32 written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    decryptBuffer.Write(outputBlock, 0, written);

                    position += inputBlockSize;
                }

                source.Read(inputBlock, 0, (Int32)(source.Length - position));
                Byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (Int32)(source.Length - position));
                decryptBuffer.Write(finalBlock, 0, (Int32)QLN.I(finalBlock));

                //置新的读取源
                input = decryptBuffer;
                // The decrypted bytes become the input for the deflate step, or the output if that
                // step is not flagged.
                input.Position = 0;

                output = decryptBuffer;
            }

            //压缩的数据需要解压缩后转为字节数组输出
            if ((flags & 0x8) != 0x00)
            {
                if (inflateBuffer == null)
                {
                    if (inflateCapacity == Int32.MinValue)
                        inflateBuffer.Capacity = (Int32)input.Length * 2;
                    else
                        inflateBuffer.Capacity = inflateCapacity;
                }

                inflateBuffer.Position = 0;

                // The inflater reads either the decrypted buffer or the original source just after
                // its header.
                DeflateStream inflater =
                    new DeflateStream(input, CompressionMode.Decompress);

                Int32 chunkSize = 1000, read;
                Byte[] chunk = WLN.I(chunkSize);

                // Reading uses 1000-byte chunks and ends on the first read that returns fewer than
                // 1000 bytes.
                do
                {
                    read = inflater.Read(chunk, 0, chunkSize);
                    if (read > 0)
                        inflateBuffer.Write(chunk, 0, read);
                }
                while (read >= chunkSize);

                output = inflateBuffer;
            }

            // After either step, output is a buffer and its contents are returned as an array;
            // otherwise the remaining source bytes are read and returned as they are.
            if (output != null)
                return output.ToArray();

            //未压缩和未采用加密算法的数据不作后续操作处理，直接加载输出
            Byte[] data = WLN.I((Int32)checked(source.Length - source.Position));
            source.Read(data, 0, (Int32)QLN.I(data));

            return data;
        }

        #endregion 读取资源
    }
}
