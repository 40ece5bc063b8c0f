using System;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// Big-endian unsigned integers of 1 to 8 bytes, as the binary property-list format stores its
    /// offsets, object references and trailer fields. Written from the calls in
    /// Core/Serializer.cs (BinarySerializer and SerializerEx).
    /// </summary>
    internal static class Serializer
    {
        /// <summary>An 8-byte big-endian value at offset.</summary>
        public static ulong ReadUInt(byte[] buffer, int offset)
        {
            return ReadUInt64(buffer, offset, 8);
        }

        /// <summary>A size-byte big-endian value at offset; wider values keep their low 32 bits.</summary>
        public static uint ReadUInt(byte[] buffer, int offset, int size)
        {
            return (uint)ReadUInt64(buffer, offset, size);
        }

        private static ulong ReadUInt64(byte[] buffer, int offset, int size)
        {
            if (size < 1 || size > 8)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                value = (value << 8) | buffer[offset + i];
            }
            return value;
        }

        /// <summary>Stores value big-endian in size bytes of buffer at offset.</summary>
        public static void WriteUInt(uint value, byte[] buffer, int offset, int size)
        {
            if (size < 1 || size > 8)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            ulong v = value;
            for (int i = size - 1; i >= 0; i--)
            {
                buffer[offset + i] = (byte)v;
                v >>= 8;
            }
        }

        public static byte[] GetBytes(uint value, int size)
        {
            byte[] buffer = new byte[size];
            WriteUInt(value, buffer, 0, size);
            return buffer;
        }
    }
}
