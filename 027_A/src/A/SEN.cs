using System;
using System.Runtime.InteropServices;
using System.Text;

namespace A
{
    /// <summary>
    /// Byte helpers of the utility library: bytes as hexadecimal text (hash digests, dumps of
    /// packets), hexadecimal text back to bytes, and structures to and from their raw bytes.
    /// </summary>
    public static class SEN
    {
        public static string I(byte[] data)
        {
            return Z(data, 0, data.Length, false);
        }

        public static string I(byte[] data, bool upperCase)
        {
            return Z(data, 0, data.Length, upperCase);
        }

        public static string Z(byte[] data, int offset, int count, bool upperCase)
        {
            string format = upperCase ? "X2" : "x2";
            StringBuilder builder = new StringBuilder(count * 2);
            for (int i = offset; i < offset + count; i++)
                builder.Append(data[i].ToString(format));
            return builder.ToString();
        }

        public static byte[] Z(string hex)
        {
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return data;
        }

        public static object I(byte[] data, int offset, Type type)
        {
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(new IntPtr(handle.AddrOfPinnedObject().ToInt64() + offset), type);
            }
            finally
            {
                handle.Free();
            }
        }

        public static byte[] I(object structure)
        {
            byte[] data = new byte[Marshal.SizeOf(structure)];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(structure, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return data;
        }
    }
}
