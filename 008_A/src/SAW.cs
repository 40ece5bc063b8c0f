/*
 * Adapts a QTW stream to System.IO.Stream. Seeking and positioning go through QTW.NL, and reads
 * and writes get their byte count back through a pointer to a local. Writes only mark a commit as
 * pending, and Flush or Dispose later calls Commit. When the wrapper owns the stream, Dispose
 * releases the COM reference and replaces the field with WHW.I, and the Can* properties compare
 * against that value.
 */
using System.Runtime.InteropServices;
namespace A
{
    public class SAW : System.IO.Stream
    {
        private QTW stream;
        private bool ownsStream;
        /// <summary>
        /// Set by Write and cleared by Flush or Dispose once Commit has run.
        /// </summary>
        private bool pendingCommit;
        public SAW(QTW comStream, bool ownsStream)
        {
            this.stream = comStream;
            this.ownsStream = ownsStream;
        }
        /// <summary>
        /// Pending writes are committed before the reference is released, and the commit happens
        /// even when the stream is not owned.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (this.stream != null)
            {
                if (this.pendingCommit)
                {
                    this.stream.Commit(0);
                    this.pendingCommit = false;
                }
                if (this.ownsStream)
                {
                    Marshal.ReleaseComObject(this.stream);
                    this.stream = WHW.I;
                }
            }
        }
        public override bool CanRead
        {
            get
            {
                return (object)this.stream != (object)WHW.I;
            }
        }
        public override bool CanSeek
        {
            get
            {
                return (object)this.stream != (object)WHW.I;
            }
        }
        public override bool CanWrite
        {
            get
            {
                return (object)this.stream != (object)WHW.I;
            }
        }
        public override void Flush()
        {
            if (this.stream != null)
            {
                this.stream.Commit(0);
                this.pendingCommit = false;
            }
        }
        public override long Length
        {
            get
            {
                long result = 0L;
                if (this.stream != null)
                {
                    // Seeking to the end reports the length but moves the position, so the saved
                    // position is restored afterwards: at position 10 in a 100-byte stream this
                    // returns 100 and leaves the position at 10.
                    long current = this.stream.NL(0L, System.IO.SeekOrigin.Current);
                    result = this.stream.NL(0L, System.IO.SeekOrigin.End);
                    this.stream.NL(current, System.IO.SeekOrigin.Begin);
                }
                return result;
            }
        }
        public override long Position
        {
            get
            {
                if (this.stream != null)
                {
                    return this.stream.NL(0L, System.IO.SeekOrigin.Current);
                }
                return 0L;
            }
            set
            {
                if (this.stream != null)
                {
                    this.stream.NL(value, System.IO.SeekOrigin.Begin);
                }
            }
        }
        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            return this.stream.NL(offset, origin);
        }
        public override void SetLength(long value)
        {
            this.stream.SetSize(value);
        }
        /// <summary>
        /// Reads through the COM stream; a buffer offset goes through a temporary array.
        /// </summary>
        public override unsafe int Read(byte[] buffer, int offset, int count)
        {
            // The COM read takes no offset, so a zero offset lets it fill the caller's buffer
            // directly.
            byte[] target = (offset == 0) ? buffer : new byte[count];
            int read = 0;
            this.stream.Read(target, count, (System.IntPtr)(&read));
            if (target != buffer)
            {
                // Copies only the bytes actually read, which may be fewer than count.
                System.Buffer.BlockCopy(target, 0, buffer, offset, read);
            }
            return read;
        }
        /// <summary>
        /// Writes through the COM stream and leaves a commit pending for Flush or Dispose.
        /// </summary>
        public override unsafe void Write(byte[] buffer, int offset, int count)
        {
            byte[] source = buffer;
            // The COM write has no offset parameter, so for a nonzero offset the count bytes are
            // first copied into a fresh array.
            if (offset != 0)
            {
                source = new byte[count];
                System.Buffer.BlockCopy(buffer, offset, source, 0, count);
            }
            int written = 0;
            this.stream.Write(source, count, (System.IntPtr)(&written));
            this.pendingCommit = true;
        }
    }
}
