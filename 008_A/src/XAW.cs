/*
 * Adapts a ComTypes IStream to System.IO.Stream with the same commit and owned-release rules as
 * SAW, but Length and Position go through this class's own Seek rather than calling the COM stream
 * directly. Dispose commits while pendingCommit is set; when the stream is owned, it then releases
 * the COM reference and sets the field to BHW.I, after which every Can* property reports false.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
namespace A
{
    public partial class XAW : System.IO.Stream
    {
        private IStream stream;
        private bool ownsStream;
        private bool pendingCommit;
        public XAW(IStream stream, bool ownsStream)
        {
            this.stream = stream;
            this.ownsStream = ownsStream;
        }
        /// <summary>
        /// base.Dispose runs first, then the commit and the release, so a pending commit still
        /// happens when the stream is not owned.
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
                    this.stream = BHW.I;
                }
            }
        }
        public override bool CanRead
        {
            get
            {
                return this.stream != BHW.I;
            }
        }
        public override bool CanSeek
        {
            get
            {
                return this.stream != BHW.I;
            }
        }
        public override bool CanWrite
        {
            get
            {
                return this.stream != BHW.I;
            }
        }
        public override void Flush()
        {
            // Commit is called even when nothing is pending; with a null stream, Flush does
            // nothing.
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
                    // Restores the saved position after seeking to the end, so reading Length does
                    // not move the stream: at 10 of 100 it returns 100 and stays at 10.
                    long current = this.Seek(0L, System.IO.SeekOrigin.Current);
                    result = this.Seek(0L, System.IO.SeekOrigin.End);
                    this.Seek(current, System.IO.SeekOrigin.Begin);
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
                    return this.Seek(0L, System.IO.SeekOrigin.Current);
                }
                return 0L;
            }
            set
            {
                if (this.stream != null)
                {
                    this.Seek(value, System.IO.SeekOrigin.Begin);
                }
            }
        }
        public override void SetLength(long value)
        {
            this.stream.SetSize(value);
        }
    }
}
