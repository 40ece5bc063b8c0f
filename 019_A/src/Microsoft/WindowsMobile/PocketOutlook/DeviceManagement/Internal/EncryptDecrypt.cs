/*
 * Decodes a byte stream whose header selects DES decryption, Deflate decompression, both or
 * neither. After three skipped bytes, one flags byte is inverted and tested: bit 0x2 runs DES with
 * an IV and key read from the stream, and bit 0x8 inflates either the decrypted bytes or the raw
 * remainder. An all-zero key field is replaced by the executing assembly's public key token bytes.
 * Both stages write into two static MemoryStreams that are reused across calls. For that reason
 * DecryptData(Stream) holds mDecryptLock around the work, and the result is returned as a fresh
 * array.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.IO.Compression;
using System.Globalization;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    #region EncryptedData Utility
    internal class EncryptDecrypt
    {
        #region Constructor and Fields

        const long DefaultSeed = 97;

        /// <summary>
        /// The lock and the two buffers are static and shared by every caller. Each call first
        /// clears the buffers, so a second concurrent caller without the lock would interleave
        /// writes into the same stream.
        /// </summary>
        static readonly object mDecryptLock;
        static MemoryStream sDecryptionSourcePerm;
        static MemoryStream sDecompressionBufferPerm;

        const int sDecryptionSourceSizeMax = Int32.MaxValue;
        const int sDecompressionBufferSizeMax = Int32.MinValue;


        /// <summary>
        /// Creates both buffers empty, before any decryption, so the later SetLength and Position
        /// calls have an object to act on.
        /// </summary>
        static EncryptDecrypt()
        {

            sDecryptionSourcePerm = null;
            sDecompressionBufferPerm = null;

            // Decryption/decompression sources generally need to recycle 
            sDecryptionSourcePerm = new MemoryStream(0);
            sDecompressionBufferPerm = new MemoryStream(0);

            // Create lock for thread safety
            mDecryptLock = new object();
        }

        private static string getAssemblyName(Assembly a)
        {
            string ret = a.FullName;

            int idx = ret.IndexOf(',');
            if (idx >= 0)
                ret = ret.Substring(0, idx);

            return ret;
        }


        /// <summary>
        /// Turns the PublicKeyToken text of an assembly's full name into 8 bytes in text order. For
        /// example, "0123456789abcdef" parses to a long, BitConverter gives its bytes low byte
        /// first on a little-endian machine, and Array.Reverse makes them 01 23 45 67 89 AB CD EF.
        /// A name without a token returns DefaultPublicKey.Bytes, and any exception returns null.
        /// </summary>
        private static byte[] getPublicKeyBytes(Assembly a)
        {
            try
            {
                string fullName = a.FullName;

                int idx = fullName.IndexOf("PublicKeyToken=");
                if (idx < 0)
                {
                    idx = fullName.IndexOf("publickeytoken=");
                }
                if (idx < 0)
                {
                    return DefaultPublicKey.Bytes;
                }

                // 15 is the length of "PublicKeyToken=", so idx now points at the first token
                // character.
                idx += 15;

                // An unsigned assembly shows "PublicKeyToken=null", so a leading 'n' means there
                // is no token to parse.
                if ((fullName[idx] == 'n') || (fullName[idx] == 'N'))
                    return DefaultPublicKey.Bytes;

                string publicTokenAsString = fullName.Substring(idx, 16);

                // With HexNumber, 16 hex digits fill all 64 bits, and a token whose first digit is
                // 8 or higher parses as a negative long. The bit pattern is unchanged, so GetBytes
                // still yields the same 8 bytes.
                long publicKeyLong = Int64.Parse(publicTokenAsString, NumberStyles.HexNumber);

                byte[] publicKeyBytes = BitConverter.GetBytes(publicKeyLong);

                Array.Reverse(publicKeyBytes);

                return publicKeyBytes;
            }
            catch
            {
            }
            return null;
        }

        #endregion

        #region Default methods

        /// <summary>
        /// Holds the lock for the whole decode so the shared buffers are cleared and filled by one
        /// caller at a time.
        /// </summary>
        internal static byte[] DecryptData(Stream encryptedData)
        {
            byte[] result;
            lock (mDecryptLock)
            {
                result = DecryptDataNoLock(DefaultSeed, encryptedData);
            }
            return result;
        }

        /// <summary>
        /// Delegates to the locked overload. If that throws HostProtectionException, it calls
        /// DecryptDataNoLock directly without taking the lock.
        /// </summary>
        internal static byte[] DecryptData(long seed, Stream encryptedData)
        {
            try
            {
                return DecryptData(encryptedData);
            }
            catch (System.Security.HostProtectionException)
            {
                return DecryptDataNoLock(DefaultSeed, encryptedData);
            }
        }

        #endregion

        #region Main logic for encryption and decryption

        /// <summary>
        /// Expects the stream to be positioned at the header, and reads it forward to the end.
        /// </summary>
        internal static byte[] DecryptDataNoLock(long seed, Stream encryptedData)
        {
            Stream wontCloseStream = encryptedData;


            // Skip reserved area
            const int reservedSize = 3;
            const int reservedStart = 1;
            // i runs from 1 to 3, so exactly three bytes are consumed before the flags byte.
            for (int i = reservedStart; i < (reservedStart + reservedSize); i++)
                encryptedData.ReadByte(); // Reserved

            // ReadByte returns -1 at end of stream, which becomes 0xFFFF here. After the
            // complement that gives 0, so an empty stream selects neither stage.
            ushort flags = (ushort)encryptedData.ReadByte();

            // One's complement
            flags = (ushort)~flags;

            MemoryStream decryptionSource = null;
            MemoryStream decryptionResult = null;

            // A stored byte of 0xF5 complements to 0x0A in the low byte, which sets both 0x2 and
            // 0x8, so decryption runs first and its output is then inflated.
            if ((flags & 0x2) > 0)
            {
                DESCryptoServiceProvider header = new DESCryptoServiceProvider();

                // Read IV
                byte[] iv = new byte[8];
                encryptedData.Read(iv, 0, 8);
                header.IV = iv;

                // Read DES key.  If this is our signature, it will be the reserved area
                // from the data header.  Otherwise, it will be garbage but encryptedData 
                // won't be mangled because this is a separate array read.
                byte[] desKey = new byte[8];
                encryptedData.Read(desKey, 0, 8);
                bool isOurSignature = true;
                foreach (byte b in desKey)
                {
                    if (b != 0)
                    {
                        isOurSignature = false;
                        break;
                    }
                }
                if (isOurSignature)
                {
                    // Since we have a plaintext signature, this is OUR DLL.
                    desKey = getPublicKeyBytes(Assembly.GetExecutingAssembly());
                }
                // When this line runs, 4 header bytes, 8 IV bytes and 8 key bytes have been read,
                // so the ciphertext starts at byte 20 of the stream.
                header.Key = desKey;
                // At this point, encryptedData is positioned at the beginning of the DES encrypted data
                if (sDecryptionSourcePerm == null)
                {
                    if (sDecryptionSourceSizeMax == Int32.MaxValue)
                    {
                        sDecryptionSourcePerm.Capacity = (int)encryptedData.Length;
                    }
                    else
                    {
                        sDecryptionSourcePerm.Capacity = sDecryptionSourceSizeMax;
                    }
                }
                // Resetting the length and position discards bytes left by an earlier call while
                // keeping the buffer's allocated capacity.
                sDecryptionSourcePerm.SetLength(0);
                sDecryptionSourcePerm.Position = 0;
                ICryptoTransform ct = header.CreateDecryptor();

                    int decryptBlockSize = ct.InputBlockSize;
                    int encryptBlockSize = ct.OutputBlockSize;

                    byte[] outBuf = new byte[ct.OutputBlockSize];
                    byte[] inBuf = new byte[ct.InputBlockSize];


                    int blockStart = (int)encryptedData.Position;
                    // Only a full block that still has more bytes after it goes through
                    // TransformBlock. For a 44-byte stream, blocks start at 20 and 28, and the
                    // block at 36 is left for TransformFinalBlock, which removes the padding. Only
                    // outLen bytes are written each time because a decryptor may hold data back
                    // until the final block.
                    for (; blockStart + decryptBlockSize < encryptedData.Length; blockStart += decryptBlockSize)
                    {
                        encryptedData.Read(inBuf, 0, decryptBlockSize);
                        int outLen = ct.TransformBlock(inBuf, 0, decryptBlockSize, outBuf, 0);
                        sDecryptionSourcePerm.Write(outBuf, 0, outLen);
                    }
                    // Finish off the read
                    encryptedData.Read(inBuf, 0, (int)(encryptedData.Length - blockStart));
                    byte[] final = ct.TransformFinalBlock(inBuf, 0, (int)(encryptedData.Length - blockStart));
                    sDecryptionSourcePerm.Write(final, 0, final.Length);
                    
                decryptionSource = sDecryptionSourcePerm;
                // Rewinding lets the Deflate stage read the decrypted bytes from their start;
                // without it the read would begin at the end and find nothing.
                decryptionSource.Position = 0;
                wontCloseStream = decryptionSource;
                decryptionResult = sDecryptionSourcePerm;
            }

            // wontCloseStream is the decrypted buffer when DES ran, and otherwise the original
            // stream just after the flags byte.
            if ((flags & 0x8) > 0)
            {
                if (sDecompressionBufferPerm == null)
                {
                    if (sDecompressionBufferSizeMax == Int32.MinValue)
                    {
                        sDecompressionBufferPerm.Capacity = (int)wontCloseStream.Length * 2;
                    }
                    else
                    {
                        sDecompressionBufferPerm.Capacity = sDecompressionBufferSizeMax;
                    }
                }
                sDecompressionBufferPerm.SetLength(0);
                sDecompressionBufferPerm.Position = 0;

                DeflateStream zipStream = new DeflateStream(
                    wontCloseStream, CompressionMode.Decompress);

                int readBlockSize = 1000;

                byte[] readBlock = new byte[readBlockSize];
                int cReadThisTime;

                // Reads in 1000-byte chunks and leaves the loop as soon as a read returns fewer
                // than readBlockSize bytes.
                do
                {
                    cReadThisTime = zipStream.Read(readBlock, 0, readBlockSize);
                    if (cReadThisTime > 0)
                        sDecompressionBufferPerm.Write(readBlock, 0, cReadThisTime);
                }
                while (cReadThisTime >= readBlockSize);

                decryptionResult = sDecompressionBufferPerm;
            }

            // ToArray copies the bytes, so the caller keeps its result after the shared buffer is
            // cleared by the next call.
            if (decryptionResult != null)
                return decryptionResult.ToArray();

            // With neither flag set, the rest of the stream after the 4-byte header is returned
            // unchanged. A 10-byte stream yields 6 bytes.
            byte[] outData = new byte[encryptedData.Length - encryptedData.Position];
            encryptedData.Read(outData, 0, outData.Length);
        
            return outData;
        }

        #endregion
    }
    #endregion
}
