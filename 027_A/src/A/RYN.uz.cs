namespace A
{
    using System;

    public static class BigEndianBitConverter
    {
        public static short ToInt16(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                // The bytes are read as unsigned, passed through JYN.NW, and only then cast to
                // short, so the sign comes from the top bit of that result.
                return (short) A.JYN.NW(BitConverter.ToUInt16(value, startIndex));
            }
            // On a big-endian machine no JYN step is applied; each fixed-width method below has
            // the same two branches.
            return BitConverter.ToInt16(value, startIndex);
        }

        public static ushort ToUInt16(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return A.JYN.NW(BitConverter.ToUInt16(value, startIndex));
            }
            return BitConverter.ToUInt16(value, startIndex);
        }

        public static int ToInt32(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return (int) A.JYN.IW(BitConverter.ToUInt32(value, startIndex));
            }
            return BitConverter.ToInt32(value, startIndex);
        }

        public static uint ToUInt32(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return A.JYN.IW(BitConverter.ToUInt32(value, startIndex));
            }
            return BitConverter.ToUInt32(value, startIndex);
        }

        public static long ToInt64(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return (long) A.JYN.RW(BitConverter.ToUInt64(value, startIndex));
            }
            return BitConverter.ToInt64(value, startIndex);
        }

        public static ulong ToUInt64(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return A.JYN.RW(BitConverter.ToUInt64(value, startIndex));
            }
            return BitConverter.ToUInt64(value, startIndex);
        }

        public static uint ToUInt32(byte[] value, int startIndex, int length)
        {
            switch (length)
            {
                case 1:
                    // One byte is returned as a value from 0 to 255.
                    return value[startIndex];

                case 2:
                    return ToUInt16(value, startIndex);

                case 3:
                    // Example: bytes 12 34 56 give (uint)0x12 << 16 = 0x120000, plus ToUInt16 of
                    // the last two bytes; because the two parts share no bits, adding gives the
                    // same result as OR-ing.
                    return (ToUInt16(value, startIndex + 1) + ((uint) value[startIndex] << 0x10));

                case 4:
                    return ToUInt32(value, startIndex);

                case 8:
                    // Only the low 32 bits of the eight-byte value survive the cast.
                    return (uint) ToUInt64(value, startIndex);
            }
            throw new InvalidOperationException();
        }

        public static long ToInt64(byte[] value, int startIndex, int length)
        {
            switch (length)
            {
                case 1:
                    return value[startIndex];

                case 2:
                    // Two bytes go through the signed ToInt16, so the result is sign-extended into
                    // the long.
                    return ToInt16(value, startIndex);

                case 3:
                    // The 24-bit value is cast to uint before widening, so it is never negative.
                    return (uint) (ToUInt16(value, startIndex + 1) | (value[startIndex] << 0x10));

                case 4:
                    return ToInt32(value, startIndex);

                case 8:
                    return ToInt64(value, startIndex);
            }
            throw new InvalidOperationException();
        }

        public static ulong ToUInt64(byte[] value, int startIndex, int length)
        {
            switch (length)
            {
                case 1:
                    return value[startIndex];

                case 2:
                    return ToUInt16(value, startIndex);

                case 3:
                    return (uint) (ToUInt16(value, startIndex + 1) + (value[startIndex] << 0x10));

                case 4:
                    return ToUInt32(value, startIndex);

                case 8:
                    return ToUInt64(value, startIndex);
            }
            throw new InvalidOperationException();
        }

        public static float ToSingle(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                // The bytes are first read as a native float, and that float is then passed
                // through JYN.MW; no step here changes byte order before the conversion.
                return A.JYN.MW(BitConverter.ToSingle(value, startIndex));
            }
            return BitConverter.ToSingle(value, startIndex);
        }

        public static double ToDouble(byte[] value, int startIndex)
        {
            if (BitConverter.IsLittleEndian)
            {
                return A.JYN.JW(BitConverter.ToDouble(value, startIndex));
            }
            return BitConverter.ToDouble(value, startIndex);
        }

        public static byte[] GetBytes(bool value)
        {
            // A bool is one byte, so this overload has no endianness branch.
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(short value)
        {
            if (BitConverter.IsLittleEndian)
            {
                // On little-endian machines the value first goes through JYN.PW, and
                // BitConverter.GetBytes then writes the result in native order; each integer and
                // floating-point overload below uses its own JYN member the same way.
                return BitConverter.GetBytes(A.JYN.PW(value));
            }
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(int value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(A.JYN.SW(value));
            }
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(long value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(A.JYN.XW(value));
            }
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(ushort value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(A.JYN.NW(value));
            }
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(uint value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(A.JYN.IW(value));
            }
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(ulong value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(A.JYN.RW(value));
            }
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(float value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(A.JYN.MW(value));
            }
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(double value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return BitConverter.GetBytes(A.JYN.JW(value));
            }
            return BitConverter.GetBytes(value);
        }

        public static byte[] GetBytes(uint value, int length)
        {
            switch (length)
            {
                case 1:
                {
                    // Only the low byte of value is kept.
                    return new byte[] { ((byte) value) };
                }
                case 2:
                    // The ushort cast drops any bits above 0xFFFF before the two-byte conversion.
                    return GetBytes((ushort) value);

                case 3:
                {
                    // Built by shifts, so the byte order is fixed on any machine: 0x123456 gives
                    // 12 34 56. Bits above 23 are dropped, so 0x01123456 gives the same three
                    // bytes.
                    return new byte[] { ((byte) (value >> 0x10)), ((byte) (value >> 8)), ((byte) value) };
                }
                case 4:
                    return GetBytes(value);

                case 8:
                    // The uint is zero-extended to ulong, so the extra four bytes come from zero
                    // bits.
                    return GetBytes((ulong) value);
            }
            throw new InvalidOperationException();
        }

        public static byte[] GetBytes(ulong value, int length)
        {
            switch (length)
            {
                case 1:
                {
                    return new byte[] { ((byte) value) };
                }
                case 2:
                    return GetBytes((ushort) value);

                case 3:
                {
                    return new byte[] { ((byte) (value >> 0x10)), ((byte) (value >> 8)), ((byte) value) };
                }
                case 4:
                    return GetBytes((uint) value);

                case 8:
                    return GetBytes(value);
            }
            throw new InvalidOperationException();
        }

        public static byte[] GetBytes(int value, int length)
        {
            // The int is reinterpreted as uint, so -1 becomes 0xFFFFFFFF, and with length 3 it
            // gives FF FF FF.
            return GetBytes((uint) value, length);
        }
    }
}
