using System;

namespace A
{
    /// <summary>
    /// Reads a 32-bit integer from a byte array in the byte order OYO names (I little-endian,
    /// Z big-endian). SYO is its writer.
    /// </summary>
    public static class PYO
    {
        public static int ef(byte[] bytes, int index, OYO order)
        {
            if (order == OYO.Z)
            {
                return (bytes[index] << 24) | (bytes[index + 1] << 16) | (bytes[index + 2] << 8) | bytes[index + 3];
            }
            return BitConverter.ToInt32(bytes, index);
        }
    }
}
