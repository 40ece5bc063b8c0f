using System;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Little-endian conversions that 001's AFC client makes whatever the host's byte order: a
    /// value to its bytes (or to count bytes of a buffer at offset), and eight bytes to a value.
    /// </summary>
    public static class LEBitConverter
    {
        public static byte[] GetBytes(long value)
        {
            byte[] data = new byte[8];
            GetBytes((ulong)value, data, 0, 8);
            return data;
        }

        public static void GetBytes(ulong value, byte[] data, int offset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                data[offset + i] = (byte)(value >> (8 * i));
            }
        }

        public static long ToInt64(byte[] data, int offset)
        {
            ulong value = 0;
            for (int i = 7; i >= 0; i--)
            {
                value = (value << 8) | data[offset + i];
            }
            return (long)value;
        }
    }
}
