// Part of the stand-in for the renamed zip library (see EWM.cs): an entry's data stream that
// knows the entry's uncompressed size, as the zip library the callers were written against did
// (SharpZipLib's own inflating stream has no Length, which the copy tasks read for progress).
namespace A
{
    using System;
    using System.IO;

    internal sealed class EntryStream : Stream
    {
        private readonly Stream inner;
        private readonly long length;
        private long position;

        internal EntryStream(Stream inner, long length)
        {
            this.inner = inner;
            this.length = length;
        }

        public override bool CanRead { get { return true; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return false; } }

        public override long Length { get { return this.length; } }

        public override long Position
        {
            get { return this.position; }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = this.inner.Read(buffer, offset, count);
            this.position += read;
            return read;
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
