/*
 * Decodes an integer of 1, 2, 3, 4 or 8 bytes from a byte array at a given offset. The 2-, 4- and
 * 8-byte cases use BitConverter in the machine's own byte order. Each method chooses its case from
 * length alone and throws InvalidOperationException for any other length. The 3-byte case is built
 * by hand: the first byte supplies bits 16 to 23, and the next two bytes are read by
 * BitConverter.ToUInt16 in native order.
 */
namespace A
{
    using System;

    public static class NativeBitConverter
    {
        public static int ToInt32(byte[] value, int startIndex, int length)
        {
            switch (length)
            {
                case 1:
                    // A single byte is returned unsigned, from 0 to 255, with no sign extension.
                    return value[startIndex];

                case 2:
                    // Two bytes are read as a signed Int16 and sign-extended, so bytes that form
                    // 0xFFFF yield -1.
                    return BitConverter.ToInt16(value, startIndex);

                case 3:
                    // Example on a little-endian machine: bytes 01 02 03 give ToUInt16 = 0x0302
                    // from the last two, and 0x01 << 16 = 0x010000, so the result is 0x010302.
                    return (BitConverter.ToUInt16(value, startIndex + 1) | (value[startIndex] << 0x10));

                case 4:
                    return BitConverter.ToInt32(value, startIndex);

                case 8:
                    // The cast keeps only the low 32 bits of the eight bytes and drops the high
                    // half.
                    return (int) BitConverter.ToUInt64(value, startIndex);
            }
            throw new InvalidOperationException();
        }

        public static uint ToUInt32(byte[] value, int startIndex, int length)
        {
            switch (length)
            {
                case 1:
                    return value[startIndex];

                case 2:
                    // Unlike ToInt32, this method reads two bytes unsigned, so 0xFFFF gives 65535.
                    return BitConverter.ToUInt16(value, startIndex);

                case 3:
                    return (BitConverter.ToUInt16(value, startIndex + 1) | ((uint) (value[startIndex] << 0x10)));

                case 4:
                    return BitConverter.ToUInt32(value, startIndex);

                case 8:
                    return (uint) BitConverter.ToUInt64(value, startIndex);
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
                    return BitConverter.ToInt16(value, startIndex);

                case 3:
                    // The uint cast keeps the 24-bit result non-negative when it is widened to
                    // long.
                    return ((uint) (BitConverter.ToUInt16(value, startIndex + 1) | (value[startIndex] << 0x10)));

                case 4:
                    return BitConverter.ToInt32(value, startIndex);

                case 8:
                    return BitConverter.ToInt64(value, startIndex);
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
                    return BitConverter.ToUInt16(value, startIndex);

                case 3:
                    // Adding instead of OR-ing gives the same value here, because the shifted byte
                    // and the 16-bit part share no bits.
                    return ((uint) (BitConverter.ToUInt16(value, startIndex + 1) + (value[startIndex] << 0x10)));

                case 4:
                    return BitConverter.ToUInt32(value, startIndex);

                case 8:
                    return BitConverter.ToUInt64(value, startIndex);
            }
            throw new InvalidOperationException();
        }
    }
}
