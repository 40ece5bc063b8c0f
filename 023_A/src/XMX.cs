using System;
using System.IO;
namespace A {
    /// <summary>
    /// Unpacks a stream laid out as three ignored bytes, an inverted flag byte, an optional IV and
    /// key, then the payload.
    /// </summary>
    internal class XMX {
        /// <summary>
        /// The size fields are sentinels. int.MaxValue sizes the decrypt cache from the source
        /// length, and int.MinValue sizes the inflate cache at twice the stream length.
        /// </summary>
        static XMX() {
            decryptCache = MemoryStreamField.Value;
            inflateCache = MemoryStreamField.Value;

            decryptCacheSize = int.MaxValue;
            inflateCacheSize = int.MinValue;

            decryptCache = new MemoryStream(0);
            inflateCache = new MemoryStream(0);

            syncRoot = new object();
        }

        /// <summary>
        /// Gets the simple name of the specified assembly.
        /// </summary>
        private static string GetAssemblyName(System.Reflection.Assembly assembly) {
            string str = assembly.FullName;
            int i = str.IndexOf(',');
            if (i >= 0) {
                str = str.Substring(0, i);
            }
            return str;
        }

        /// <summary>
        /// Read the public key token in big endian format
        /// </summary>
        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly) {
            try {
                string name = assembly.FullName;
                int index = name.IndexOf("PublicKeyToken=");
                if (index < 0) {
                    // Or is it lower case?
                    index = name.IndexOf("publickeytoken=");
                }
                if (index < 0) {
                    // If no token, return the empty array.
                    return ByteArrayField.Value;
                } else {
                    // Skip past the "Public..." and the = sign.
                    index += 15;
                    if (name[index] == 'n' || name[index] == 'N') {
                        // "Null" or "null" was set so return the empty arrary.
                        return ByteArrayField.Value;
                    } else {
                        // The token is 16 hex digits, which is 8 bytes, the DES key size.
                        // Reversing the little-endian bytes from BitConverter restores text order,
                        // so "0123456789abcdef" gives 01 23 45 67 89 AB CD EF.
                        string tok = name.Substring(index, 16);
                        long result = long.Parse(tok, System.Globalization.NumberStyles.HexNumber);

                        byte[] bytes = BitConverter.GetBytes(result);
                        Array.Reverse(bytes);
                        return bytes;
                    }
                }
            } catch {
                // Ignored
            }
            // Any failure while parsing the name returns null instead of throwing.
            return null;
        }

        /// <summary>
        /// Takes the specified Stream, deserialize it and returns the resulting byte array.
        /// </summary>
        /// <param name="source">The source Stream.</param>
        /// <returns>The resulting byte array.</returns>
        internal static byte[] I(System.IO.Stream source) {
            byte[] bytes;
            // The lock serializes calls, because each call overwrites the shared static caches.
            lock (syncRoot) {
                bytes = Z(97L, source);
            }
            return bytes;
        }

        /// <summary>
        /// Takes the specified Stream, shrinks it with the Shrink algorithm, 
        /// deserialize it and returns the resulting byte array.
        /// </summary>
        /// <param name="source">The source Stream.</param>
        /// <param name="cacheSize">The shrinking cache size.</param>
        /// <returns>The resulting byte array.</returns>
        internal static byte[] I(long cacheSize, System.IO.Stream source) {
            try {
                return XMX.I(source);
            } catch (System.Security.HostProtectionException) {
                // CompactCF libraries and SQL CLR hosts might not provide threading support,
                // in which case we remove the lock.
                return XMX.Z(97L, source);
            }
        }

        /// <summary>
        /// Takes the specified Stream, shrinks it with the Shrink algorithm, 
        /// deserialize it and returns the resulting byte array.
        /// </summary>
        /// <param name="source">The source Stream.</param>
        /// <param name="cacheSize">The shrinking cache size.</param>
        /// <returns>The resulting byte array.</returns>
        internal static byte[] Z(long cacheSize, System.IO.Stream source) {
            System.IO.Stream stream = source;
            MemoryStream array = MemoryStreamField.Value;

            for (int i = 1; i < 4; i++) {
                // Skip past version and comment indicator.
                source.ReadByte();
            }

            ushort bits = (ushort)source.ReadByte();
            // The flag byte is stored inverted. For example, stored 0xF5 inverts to low bits 0x0A,
            // setting both bit 2 (decrypt) and bit 8 (inflate). At end of stream, ReadByte returns
            // -1, which inverts to 0, meaning no flags.
            bits = (ushort)~bits;

            if ((bits & 2) != 0) {
                // Encrypted.

                System.Security.Cryptography.DESCryptoServiceProvider provider =
                    new System.Security.Cryptography.DESCryptoServiceProvider();

                byte[] ivBytes = ByteArrayFactory.Create(8);
                // The 8-byte IV comes first, followed by the 8-byte key.
                source.Read(ivBytes, 0, 8);
                provider.IV = ivBytes;

                byte[] keyBytes = ByteArrayFactory.Create(8);
                source.Read(keyBytes, 0, 8);

                bool allZero = true;
                var keyCheck = keyBytes;
                for (int pos = 0; pos < (int)ByteArrayLength.Get(keyCheck); pos++) {
                    byte b = keyCheck[pos];
                    if (b != 0) {
                        allZero = false;
                        break;
                    }
                }

                if (allZero) {
                    // Use the known public key for our assemblies.
                    keyBytes = GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
                }
                provider.Key = keyBytes;

                if (decryptCache == null) {
                    if (decryptCacheSize == int.MaxValue) {
                        decryptCache.Capacity = (int)source.Length;
                    } else {
                        decryptCache.Capacity = decryptCacheSize;
                    }
                }

                // Resetting position and length discards data left in the shared cache by the
                // previous call.
                decryptCache.Position = 0;
                decryptCache.SetLength(0);

                System.Security.Cryptography.ICryptoTransform decryptor =
                    provider.CreateDecryptor();

                int inChunk = decryptor.InputBlockSize;
                int outChunk = decryptor.OutputBlockSize;
                byte[] outBytes = ByteArrayFactory.Create(decryptor.OutputBlockSize);
                byte[] inBytes = ByteArrayFactory.Create(decryptor.InputBlockSize);
                int idx = (int)source.Position;
                // Full blocks go through TransformBlock only while more than one block remains, so
                // the last block always reaches TransformFinalBlock for padding removal. With
                // 8-byte blocks and 24 bytes left, two blocks take the loop and the third goes to
                // the final call.
                while (idx + inChunk < source.Length) {
                    source.Read(inBytes, 0, inChunk);
                    int got = decryptor.TransformBlock(inBytes, 0, inChunk, outBytes, 0);
                    decryptCache.Write(outBytes, 0, got);
                    idx = idx + inChunk;
                }
                source.Read(inBytes, 0, (int)(source.Length - idx));
                byte[] final = decryptor.TransformFinalBlock(inBytes, 0, (int)(source.Length - idx));
                decryptCache.Write(final, 0, (int)ByteArrayLength.Get(final));
                stream = decryptCache;
                stream.Position = 0;
                array = decryptCache;
            }

            if ((bits & 8) != 0) {
                // Flate.

                if (inflateCache == null) {
                    if (inflateCacheSize == int.MinValue) {
                        inflateCache.Capacity = (int)stream.Length * 2;
                    } else {
                        inflateCache.Capacity = inflateCacheSize;
                    }
                }

                inflateCache.Position = 0;
                inflateCache.SetLength(0);

                // Reads from the decrypted stream when both flags are set, so decryption always
                // happens before inflation.
                System.IO.Compression.DeflateStream strmZip =
                    new System.IO.Compression.DeflateStream(stream,
                    System.IO.Compression.CompressionMode.Decompress);

                int chunk = 1000;

                byte[] buff = ByteArrayFactory.Create(chunk);

                int got;
                do {
                    got = strmZip.Read(buff, 0, chunk);
                    if (got > 0) {
                        inflateCache.Write(buff, 0, got);
                    }
                } while (got >= chunk);

                array = inflateCache;
            }


            if (array != null) {
                // ToArray copies the contents, so the result does not change when the next call
                // reuses the cache.
                return array.ToArray();
            }

            // Used when array is null. The bytes remaining after the header are returned without
            // transformation.
            byte[] arrayF = ByteArrayFactory.Create((int)checked(source.Length - source.Position));
            source.Read(arrayF, 0, (int)ByteArrayLength.Get(arrayF));
            return arrayF;
        }


        /// <summary>
        /// Locknote - already funneled...
        /// </summary>
        private static readonly object syncRoot;

        /// <summary>
        /// Cache size.
        /// </summary>
        private static readonly int decryptCacheSize;

        /// <summary>
        /// Cache size - Decompress DeflateStream.
        /// </summary>
        private static readonly int inflateCacheSize;

        /// <summary>
        /// Cache of memory stream.
        /// </summary>
        private static readonly MemoryStream decryptCache;

        /// <summary>
        /// Cache of memory stream - decoded memory stream (after deflate).
        /// </summary>
        private static readonly MemoryStream inflateCache;

        /// <summary>
        /// Shrink.
        /// </summary>
        private static readonly byte shrink;
    }
}
