namespace A
{
    // BVB (011's hidden string table; its resource is absent here) and QVB, its unpacker,
    // moved out of DeviceHelper_20Console.cs with EWB; QVB's helpers pointed at 012's twins
    // (LOB = BSB, DOB = VSB, XVB = OSB, UVB = PSB).
    internal class BVB
    {
        internal static readonly byte[] g;
        static BVB()
        {
            // The table is loaded once per AppDomain by the static constructor, before any EWB
            // field or other caller can use BVB.I.
            if (BVB.g == null)
            {
                string resourceName = "RGV2aWNlSGVscGVyJA==";
                byte[] bytes = System.Convert.FromBase64String(resourceName);
                resourceName = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                System.IO.Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                BVB.g = QVB.I(97L, manifestResourceStream);
            }
        }
        public BVB()
        {
        }
        internal static string I(int I)
        {
            int length = 0;
            if ((BVB.g[I] & 128) == 0)
            {
                length = (int)BVB.g[I];
                I++;
            }
            else if ((BVB.g[I] & 64) == 0)
            {
                length = ((int)(BVB.g[I] & 255 & -129) << 8);
                length |= (int)BVB.g[I + 1];
                I += 2;
            }
            else
            {
                length = ((int)(BVB.g[I] & 255 & -193) << 24);
                length |= (int)BVB.g[I + 1] << 16;
                length |= (int)BVB.g[I + 2] << 8;
                length |= (int)BVB.g[I + 3];
                I += 4;
            }
            string value;
            if (length < 1)
            {
                // A zero length gives an empty string without touching the bytes that follow.
                value = string.Empty;
            }
            else
            {
                // The length counts bytes of UTF-16 text, so 260 bytes make 130 characters.
                value = System.Text.Encoding.Unicode.GetString(BVB.g, I, length);
                // Interning makes repeated lookups of the same offset share a single string
                // instance.
                value = string.Intern(value);
            }
            return value;
        }
    }
    internal class QVB
    {
        private static readonly object syncRoot;
        private static readonly int decryptCapacity;
        private static readonly int inflateCapacity;
        private static readonly System.IO.MemoryStream decryptBuffer;
        private static readonly System.IO.MemoryStream inflateBuffer;
        static QVB()
        {
            QVB.decryptBuffer = BSB.I;
            QVB.inflateBuffer = BSB.I;
            QVB.decryptCapacity = 2147483647;
            QVB.inflateCapacity = -2147483648;
            QVB.decryptBuffer = new System.IO.MemoryStream(0);
            QVB.inflateBuffer = new System.IO.MemoryStream(0);
            QVB.syncRoot = new object();
        }
        public QVB()
        {
        }
        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
        {
            try
            {
                string fullName = assembly.FullName;
                int index = fullName.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = fullName.IndexOf("publickeytoken=");
                }
                if (index < 0)
                {
                    return PSB.I;
                }
                // 15 is the length of "PublicKeyToken=", so the index now points at the token
                // text.
                index += 15;
                // A token written as "null" starts with n or N, and there is then no token to use.
                if (fullName[index] == 'n' || fullName[index] == 'N')
                {
                    return PSB.I;
                }
                // The token is 16 hex digits, which is 8 bytes. BitConverter gives the bytes least
                // significant first on little-endian machines, so reversing them restores the
                // order of the text: "0123456789abcdef" becomes 01 23 45 … ef.
                string tokenText = fullName.Substring(index, 16);
                long token = long.Parse(tokenText, System.Globalization.NumberStyles.HexNumber);
                byte[] tokenBytes = System.BitConverter.GetBytes(token);
                System.Array.Reverse(tokenBytes);
                return tokenBytes;
            }
            catch
            {
            }
            return null;
        }
        internal static byte[] I(System.IO.Stream I)
        {
            byte[] result;
            lock (QVB.syncRoot)
            {
                result = QVB.Z(97L, I);
            }
            return result;
        }
        /// <summary>
        /// Tries the locked path first. If the host forbids it with HostProtectionException, the
        /// same unpack runs again without the lock on the same stream.
        /// </summary>
        internal static byte[] I(long I, System.IO.Stream Z)
        {
            byte[] result;
            try
            {
                result = QVB.I(Z);
            }
            catch (System.Security.HostProtectionException)
            {
                result = QVB.Z(97L, Z);
            }
            return result;
        }
        /// <summary>
        /// Unpacks a stream laid out as three skipped bytes, then one flag byte, then the payload.
        /// The flag byte is stored inverted: bit 2 of the inverted value means DES-encrypted and
        /// bit 8 means deflate-compressed. For example, a stored 0xF5 inverts to a low byte of
        /// 0x0A, so the payload is decrypted first and then inflated. If neither bit is set, the
        /// rest of the stream is returned unchanged.
        /// </summary>
        internal static byte[] Z(long I, System.IO.Stream Z)
        {
            System.IO.Stream source = Z;
            System.IO.MemoryStream output = BSB.I;
            for (int i = 1; i < 4; i++)
            {
                Z.ReadByte();
            }
            // The cast to ushort keeps the inverted upper bits as well, but only bits 2 and 8 are
            // ever tested.
            ushort flags = (ushort)Z.ReadByte();
            flags = (ushort)(~flags);
            if ((flags & 2) != 0)
            {
                System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
                byte[] iv = VSB.I(8);
                // An 8-byte IV and an 8-byte key come straight after the flag byte and must be
                // read in that order.
                Z.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = VSB.I(8);
                Z.Read(key, 0, 8);
                bool keyIsEmpty = true;
                for (int i = 0; i < (int)OSB.I(key); i++)
                {
                    if (key[i] != 0)
                    {
                        keyIsEmpty = false;
                        break;
                    }
                }
                // When every key byte is zero, the key is taken from the executing assembly's
                // public key token instead.
                if (keyIsEmpty)
                {
                    key = QVB.GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
                }
                des.Key = key;
                if (QVB.decryptBuffer == null)
                {
                    if (QVB.decryptCapacity == 2147483647)
                    {
                        QVB.decryptBuffer.Capacity = (int)Z.Length;
                    }
                    else
                    {
                        QVB.decryptBuffer.Capacity = QVB.decryptCapacity;
                    }
                }
                QVB.decryptBuffer.Position = 0L;
                System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor();
                int blockSize = decryptor.InputBlockSize;
                byte[] outputBlock = VSB.I(decryptor.OutputBlockSize);
                byte[] inputBlock = VSB.I(decryptor.InputBlockSize);
                int position = (int)Z.Position;
                // Stops one block short of the end so the last block goes through
                // TransformFinalBlock, which removes the padding. With 8-byte blocks, 40 bytes of
                // ciphertext left give four TransformBlock calls and one final block.
                while ((long)(position + blockSize) < Z.Length)
                {
                    Z.Read(inputBlock, 0, blockSize);
                    int written = decryptor.TransformBlock(inputBlock, 0, blockSize, outputBlock, 0);
                    QVB.decryptBuffer.Write(outputBlock, 0, written);
                    position += blockSize;
                }
                Z.Read(inputBlock, 0, (int)(Z.Length - (long)position));
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(Z.Length - (long)position));
                QVB.decryptBuffer.Write(finalBlock, 0, (int)OSB.I(finalBlock));
                // Once decrypted, the plaintext buffer becomes the source for the inflate step, so
                // decryption must come before inflation.
                source = QVB.decryptBuffer;
                source.Position = 0L;
                output = QVB.decryptBuffer;
            }
            if ((flags & 8) != 0)
            {
                if (QVB.inflateBuffer == null)
                {
                    if (QVB.inflateCapacity == -2147483648)
                    {
                        // Starts the buffer at twice the compressed length as a size estimate; the
                        // MemoryStream still grows if more is needed.
                        QVB.inflateBuffer.Capacity = (int)source.Length * 2;
                    }
                    else
                    {
                        QVB.inflateBuffer.Capacity = QVB.inflateCapacity;
                    }
                }
                QVB.inflateBuffer.Position = 0L;
                System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream(source, System.IO.Compression.CompressionMode.Decompress);
                int chunkSize = 1000;
                byte[] chunk = VSB.I(chunkSize);
                int bytesRead;
                // Reads in 1000-byte chunks until the inflater returns 0, which marks the end of
                // the deflate data.
                do
                {
                    bytesRead = inflater.Read(chunk, 0, chunkSize);
                    if (bytesRead > 0)
                    {
                        QVB.inflateBuffer.Write(chunk, 0, bytesRead);
                    }
                }
                while (bytesRead > 0);
                output = QVB.inflateBuffer;
            }
            byte[] result;
            // Output is null only when neither flag bit was set; the raw remainder of the stream
            // is then returned.
            if (output != null)
            {
                result = output.ToArray();
            }
            else
            {
                byte[] remaining = VSB.I((int)(Z.Length - Z.Position));
                Z.Read(remaining, 0, (int)OSB.I(remaining));
                result = remaining;
            }
            return result;
        }
    }
}
