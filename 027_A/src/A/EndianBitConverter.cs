using System;
using System.Text;

namespace A
{
    /// <summary>
    /// Converts values to and from little-endian byte arrays.
    /// </summary>
    public static class EndianBitConverter
    {

        /// <summary>
        /// Converts 16 bits of the specified array at the offset into a 16-bit signed
        /// integer read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 16-bit signed integer.</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static Int16
        toInt16(byte[] src, int offset)
        {
            // BitConverter reads in the machine's order, so on a little-endian machine its result
            // is returned as is. Otherwise the raw UInt16 goes through JYN.NW before the cast. The
            // array must hold offset + 2 bytes or BitConverter throws.
            return BitConverter.IsLittleEndian ? BitConverter.ToInt16(src, offset) :
                    (Int16)JYN.NW(BitConverter.ToUInt16(src, offset));
        }

        /// <summary>
        /// Converts 16 bits of the specified array at the offset into a 16-bit unsigned
        /// integer read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 16-bit unsigned integer.</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static UInt16
        toUInt16(byte[] src, int offset)
        {
            return BitConverter.IsLittleEndian ? BitConverter.ToUInt16(src, offset) :
                    JYN.NW(BitConverter.ToUInt16(src, offset));
        }

        /// <summary>
        /// Converts 32 bits of the specified array at the offset into a 32-bit signed
        /// integer read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 32-bit signed integer.</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static Int32
        toInt32(byte[] src, int offset)
        {
            // Same pattern as toInt16, with four bytes and JYN.IW.
            return BitConverter.IsLittleEndian ? BitConverter.ToInt32(src, offset) :
                    (Int32)JYN.IW(BitConverter.ToUInt32(src, offset));
        }

        /// <summary>
        /// Converts 32 bits of the specified array at the offset into a 32-bit unsigned
        /// integer read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 32-bit unsigned integer.</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static UInt32
        toUInt32(byte[] src, int offset)
        {
            return BitConverter.IsLittleEndian ? BitConverter.ToUInt32(src, offset) :
                    JYN.IW(BitConverter.ToUInt32(src, offset));
        }

        /// <summary>
        /// Converts 64 bits of the specified array at the offset into a 64-bit signed
        /// integer read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 64-bit signed integer.</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static Int64
        toInt64(byte[] src, int offset)
        {
            // Same pattern, with eight bytes and JYN.RW.
            return BitConverter.IsLittleEndian ? BitConverter.ToInt64(src, offset) :
                    (Int64)JYN.RW(BitConverter.ToUInt64(src, offset));
        }

        /// <summary>
        /// Converts 64 bits of the specified array at the offset into a 64-bit unsigned
        /// integer read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 64-bit unsigned integer.</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static UInt64
        toUInt64(byte[] src, int offset)
        {
            return BitConverter.IsLittleEndian ? BitConverter.ToUInt64(src, offset) :
                    JYN.RW(BitConverter.ToUInt64(src, offset));
        }

        /// <summary>
        /// Converts <paramref name="length"/> bytes of the specified array into a 32-bit unsigned
        /// integer read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 32-bit unsigned integer.</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public static UInt32
        toUIntN(byte[] src, int offset, int length)
        {
            // Only lengths 1, 2, 3, 4 and 8 are accepted. Any other length throws
            // InvalidOperationException, not ArgumentException.
            switch (length)
            {
                case 1:
                    return src[offset];
                case 2:
                    return toUInt16(src, offset);
                case 3:
                    // The first two bytes are read as a little-endian UInt16 and the third is
                    // added at bits 16 to 23, so bytes 01 02 03 give 0x030201.
                    return toUInt16(src, offset) + ((UInt32)src[offset + 2] << 16);
                case 4:
                    return toUInt32(src, offset);
                case 8:
                    // Eight bytes are read but only the low 32 bits are kept.
                    return (UInt32)toUInt64(src, offset);
                default:
                    throw new InvalidOperationException();
            }
        }


        /// <summary>
        /// Converts <paramref name="length"/> bytes of the specified array into a 64-bit
        /// integer read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 64-bit integer.</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public static Int64
        toIntN(byte[] src, int offset, int length)
        {
            switch (length)
            {
                case 1:
                    // A single byte is unsigned here, so FF gives 255. Length 2 is sign-extended,
                    // so FF FF gives -1.
                    return src[offset];
                case 2:
                    return toInt16(src, offset);
                case 3:
                    // The three-byte value is never sign-extended, so it lies in 0 to 0xFFFFFF and
                    // FF FF FF gives 16777215.
                    return toUInt16(src, offset) + (src[offset + 2] << 16);
                case 4:
                    return toInt32(src, offset);
                case 8:
                    return toInt64(src, offset);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Converts <paramref name="length"/> bytes of the specified array into a 64-bit unsigned
        /// integer read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 64-bit unsigned integer.</returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        public static UInt64
        toUIntN64(byte[] src, int offset, int length)
        {
            switch (length)
            {
                case 1:
                    return src[offset];
                case 2:
                    return toUInt16(src, offset);
                case 3:
                    // The sum fits in 24 bits, so the UInt32 cast loses nothing.
                    return (UInt32)(toUInt16(src, offset) + (src[(offset + 2)] << 16));
                case 4:
                    return toUInt32(src, offset);
                case 8:
                    return toUInt64(src, offset);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Converts 32 bits of the specified array at the offset into a floating-point
        /// number read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 32-bit floating-point number.</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static float
        toFloat(byte[] src, int offset)
        {
            // On a big-endian machine the float built from the raw bytes is passed to JYN.MW
            // before it is returned.
            return BitConverter.IsLittleEndian ? BitConverter.ToSingle(src, offset) :
                    JYN.MW(BitConverter.ToSingle(src, offset));
        }

        /// <summary>
        /// Converts 64 bits of the specified array at the offset into a floating-point
        /// number read as little-endian.
        /// </summary>
        /// <param name="src">An array of bytes.</param>
        /// <returns>A 64-bit floating-point number.</returns>
        /// <exception cref="System.ArgumentException"></exception>
        public static double
        toDouble(byte[] src, int offset)
        {
            return BitConverter.IsLittleEndian ? BitConverter.ToDouble(src, offset) :
                    JYN.JW(BitConverter.ToDouble(src, offset));
        }

        /// <summary>
        /// Converts the boolean into a byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(bool v)
        {
            // A bool is a single byte, so byte order does not apply.
            return BitConverter.GetBytes(v);
        }

        /// <summary>
        /// Converts the 16 bit integer into a little-endian byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(Int16 v)
        {
            // On a big-endian machine the value goes through JYN.PW before BitConverter produces
            // the two bytes.
            return BitConverter.IsLittleEndian ?
                    BitConverter.GetBytes(v) : BitConverter.GetBytes(JYN.PW(v));
        }

        /// <summary>
        /// Converts the 32 bit integer into a little-endian byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(Int32 v)
        {
            return BitConverter.IsLittleEndian ?
                    BitConverter.GetBytes(v) : BitConverter.GetBytes(JYN.SW(v));
        }

        /// <summary>
        /// Converts the 64 bit integer into a little-endian byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        toBytes(Int64 v)
        {
            // This overload is named toBytes. By C# overload rules, a long passed to getBytes
            // binds to getBytes(float) and yields four float bytes, so Int64 values must come
            // through here.
            return BitConverter.IsLittleEndian ?
                    BitConverter.GetBytes(v) : BitConverter.GetBytes(JYN.XW(v));
        }

        /// <summary>
        /// Converts the 16 bit unsigned int into a little-endian byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(UInt16 v)
        {
            return BitConverter.IsLittleEndian ?
                    BitConverter.GetBytes(v) : BitConverter.GetBytes(JYN.NW(v));
        }

        /// <summary>
        /// Converts the 32 bit unsigned int into a little-endian byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(UInt32 v)
        {
            return BitConverter.IsLittleEndian ?
                    BitConverter.GetBytes(v) : BitConverter.GetBytes(JYN.IW(v));
        }

        /// <summary>
        /// Converts the 64 bit unsigned int into a little-endian byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(UInt64 v)
        {
            return BitConverter.IsLittleEndian ?
                    BitConverter.GetBytes(v) : BitConverter.GetBytes(JYN.RW(v));
        }

        /// <summary>
        /// Converts the 32 bit floating-point number into a little-endian byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(float v)
        {
            return BitConverter.IsLittleEndian ?
                    BitConverter.GetBytes(v) : BitConverter.GetBytes(JYN.MW(v));
        }

        /// <summary>
        /// Converts the 64 bit floating-point number into a little-endian byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(double v)
        {
            return BitConverter.IsLittleEndian ?
                    BitConverter.GetBytes(v) : BitConverter.GetBytes(JYN.JW(v));
        }

        /// <summary>
        /// Converts specific bit length integer value into a multi byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(UInt32 v, int length)
        {
            // length picks how many low-order bytes of v are written, least significant first.
            // Higher bytes are dropped, so 0x12345678 with length 3 gives 78 56 34.
            switch (length)
            {
                case 1:
                    byte[] buf1 = CFN.I(1);
                    buf1[0] = (byte)v;
                    return buf1;
                case 2:
                    return getBytes((UInt16)v);
                case 3:
                    byte[] buf3 = CFN.I(3);
                    buf3[2] = (byte)(v >> 16);
                    buf3[1] = (byte)(v >> 8);
                    buf3[0] = (byte)(v & 0xff);
                    return buf3;
                case 4:
                    return getBytes(v);
                case 8:
                    // Widening to UInt64 appends four zero bytes after the value.
                    return getBytes((UInt64)v);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Converts specific bit length integer value into a multi byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(UInt64 v, int length)
        {
            // Same layout as the UInt32 version. Lengths below 8 truncate, so length 4 keeps the
            // low 32 bits.
            switch (length)
            {
                case 1:
                    byte[] buf1 = CFN.I(1);
                    buf1[0] = (byte)v;
                    return buf1;
                case 2:
                    return getBytes((UInt16)v);
                case 3:
                    byte[] buf3 = CFN.I(3);
                    buf3[2] = (byte)(v >> 16);
                    buf3[1] = (byte)(v >> 8);
                    buf3[0] = (byte)(v & 0xff);
                    return buf3;
                case 4:
                    return getBytes((UInt32)v);
                case 8:
                    return getBytes(v);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Converts specific bit length integer value into a multi byte array.
        /// </summary>
        /// <param name="v">A value to be converted.</param>
        /// <returns>An array that representates code v.</returns>
        public static byte[]
        getBytes(int v, int length)
        {
            // A negative value keeps its two's-complement bits. -1 with length 2 gives FF FF, and
            // with length 8 it gives FF FF FF FF 00 00 00 00 because the UInt32 is zero-extended.
            return getBytes((UInt32)v, length);
        }
    }
}
