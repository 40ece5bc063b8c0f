using System;

namespace A
{
    /// <summary>
    /// Writes a 32-bit integer into a byte array in the byte order OYO names (I little-endian,
    /// Z big-endian). PYO is its reader.
    /// </summary>
    public static class SYO
    {
        public static void I(byte[] bytes, int index, int value, OYO order)
        {
            for (int i = 0; i < 4; i++)
            {
                int shift = order == OYO.Z ? (3 - i) * 8 : i * 8;
                bytes[index + i] = (byte)(value >> shift);
            }
        }
    }
}
