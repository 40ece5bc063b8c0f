using System;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Byte order of the fields 001's AFC client marshals as they are in memory: little-endian on
    /// the wire, so the values are swapped only on a big-endian host.
    /// </summary>
    public static class BitUtils
    {
        public static long HostToLE(long value)
        {
            return BitConverter.IsLittleEndian ? value : Swap(value);
        }

        public static long LEToHost(long value)
        {
            return HostToLE(value);
        }

        private static long Swap(long value)
        {
            byte[] data = BitConverter.GetBytes(value);
            Array.Reverse(data);
            return BitConverter.ToInt64(data, 0);
        }
    }
}
