using System;
using System.IO;

namespace A
{
    /// <summary>
    /// XAW's reading, writing and seeking through its COM stream (the members Length and Position
    /// call; the first file holds the rest).
    /// </summary>
    public partial class XAW
    {
        public override unsafe int Read(byte[] buffer, int offset, int count)
        {
            byte[] target = (offset == 0) ? buffer : new byte[count];
            int read = 0;
            this.stream.Read(target, count, (IntPtr)(&read));
            if (target != buffer)
            {
                Buffer.BlockCopy(target, 0, buffer, offset, read);
            }
            return read;
        }

        /// <summary>
        /// Writes through the COM stream and leaves a commit pending for Flush or Dispose.
        /// </summary>
        public override unsafe void Write(byte[] buffer, int offset, int count)
        {
            byte[] source = buffer;
            if (offset != 0)
            {
                source = new byte[count];
                Buffer.BlockCopy(buffer, offset, source, 0, count);
            }
            int written = 0;
            this.stream.Write(source, count, (IntPtr)(&written));
            this.pendingCommit = true;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return YAW.I(this.stream, offset, origin);
        }
    }
}
