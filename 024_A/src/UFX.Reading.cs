using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace A
{
    /// <summary>
    /// Reading a COM stream: its length, its position and a block of its bytes.
    /// </summary>
    public static partial class UFX
    {
        private const int STATFLAG_NONAME = 1;
        private const int STREAM_SEEK_CUR = 1;

        /// <summary>
        /// The stream's length in bytes.
        /// </summary>
        [YYN]
        public static Int64 I(IStream stream)
        {
            System.Runtime.InteropServices.ComTypes.STATSTG stat;
            stream.Stat(out stat, STATFLAG_NONAME);
            return stat.cbSize;
        }

        /// <summary>
        /// The stream's current position.
        /// </summary>
        [YYN]
        public static Int64 Z(IStream stream)
        {
            IntPtr position = Marshal.AllocHGlobal(sizeof(Int64));
            try
            {
                stream.Seek(0, STREAM_SEEK_CUR, position);
                return Marshal.ReadInt64(position);
            }
            finally
            {
                Marshal.FreeHGlobal(position);
            }
        }

        /// <summary>
        /// Reads up to count bytes into buffer at offset; gives the number read, 0 at the end.
        /// </summary>
        [YYN]
        public static Int32 I(IStream stream, Byte[] buffer, Int32 offset, Int32 count)
        {
            Byte[] target = offset == 0 ? buffer : new Byte[count];
            IntPtr read = Marshal.AllocHGlobal(sizeof(Int32));
            try
            {
                Marshal.WriteInt32(read, 0);
                stream.Read(target, count, read);
                Int32 done = Marshal.ReadInt32(read);
                if (offset != 0)
                    Array.Copy(target, 0, buffer, offset, done);
                return done;
            }
            finally
            {
                Marshal.FreeHGlobal(read);
            }
        }
    }
}
