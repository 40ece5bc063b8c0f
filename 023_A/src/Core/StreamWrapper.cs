using System.IO;

namespace Core
{
    /// <summary>
    /// Hands every call on to an inner stream, except that closing the wrapper closes the inner
    /// stream only when closeInner says so. Readers and writers that close their stream can so be
    /// put over a stream that the caller keeps.
    /// </summary>
    internal class StreamWrapper : Stream
    {
        private readonly Stream inner;
        private readonly bool closeInner;

        public StreamWrapper(Stream inner, bool closeInner)
        {
            this.inner = inner;
            this.closeInner = closeInner;
        }

        public static StreamWrapper Wrap(Stream inner, bool closeInner)
        {
            return new StreamWrapper(inner, closeInner);
        }

        protected Stream Inner
        {
            get { return inner; }
        }

        public override bool CanRead { get { return inner.CanRead; } }
        public override bool CanSeek { get { return inner.CanSeek; } }
        public override bool CanWrite { get { return inner.CanWrite; } }
        public override long Length { get { return inner.Length; } }

        public override long Position
        {
            get { return inner.Position; }
            set { inner.Position = value; }
        }

        public override void Flush() { inner.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
        public override long Seek(long offset, SeekOrigin origin) { return inner.Seek(offset, origin); }
        public override void SetLength(long value) { inner.SetLength(value); }
        public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (closeInner)
                {
                    inner.Dispose();
                }
                else if (inner.CanWrite)
                {
                    inner.Flush();
                }
            }
            base.Dispose(disposing);
        }
    }
}
