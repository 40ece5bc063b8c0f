namespace A {
    /// <summary>
    /// The two byte orders of ByteSocket's packer (ByteSocket.cs holds the rest): each reads
    /// and writes 32- and 64-bit values at an index, after CheckRange.
    /// </summary>
    public static partial class ByteSocket {
        private abstract partial class ByteConverter {
            private partial class LittleEndianConverter {
                public override int ToInt32(byte[] value, int startIndex) {
                    CheckRange(value, startIndex, 4);
                    return EndianBitConverter.toInt32(value, startIndex);
                }

                public override long ToInt64(byte[] value, int startIndex) {
                    CheckRange(value, startIndex, 8);
                    return EndianBitConverter.toInt64(value, startIndex);
                }

                public override void PutBytes(byte[] dest, int destIndex, int value) {
                    CheckRange(dest, destIndex, 4);
                    EndianBitConverter.getBytes(value).CopyTo(dest, destIndex);
                }

                public override void PutBytes(byte[] dest, int destIndex, long value) {
                    CheckRange(dest, destIndex, 8);
                    EndianBitConverter.toBytes(value).CopyTo(dest, destIndex);
                }
            }

            private partial class BigEndianConverter {
                public override int ToInt32(byte[] value, int startIndex) {
                    CheckRange(value, startIndex, 4);
                    return BigEndianBitConverter.ToInt32(value, startIndex);
                }

                public override long ToInt64(byte[] value, int startIndex) {
                    CheckRange(value, startIndex, 8);
                    return BigEndianBitConverter.ToInt64(value, startIndex);
                }

                public override void PutBytes(byte[] dest, int destIndex, int value) {
                    CheckRange(dest, destIndex, 4);
                    BigEndianBitConverter.GetBytes(value).CopyTo(dest, destIndex);
                }

                public override void PutBytes(byte[] dest, int destIndex, long value) {
                    CheckRange(dest, destIndex, 8);
                    BigEndianBitConverter.GetBytes(value).CopyTo(dest, destIndex);
                }
            }
        }
    }
}
