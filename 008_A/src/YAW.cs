using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace A
{
    internal sealed class YAW
    {
        /// <summary>Seeks a COM stream with a managed origin and gives the new position.</summary>
        internal static unsafe long I(IStream stream, long offset, SeekOrigin origin)
        {
            long position = 0L;
            stream.Seek(offset, (int)origin, (IntPtr)(&position));
            return position;
        }
    }
}
