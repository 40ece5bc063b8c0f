using System;
using System.IO;

namespace A
{
    /// <summary>
    /// A readable source over a stream that is already open. Each HL gives its own position over
    /// the shared stream (UAW), so the holder may dispose what it gets without closing the stream;
    /// the stream itself is closed with this object when it owns it.
    /// </summary>
    public class ADN : WCX, KDN
    {
        private Stream stream;
        private readonly bool ownsStream;
        private readonly string name;
        private readonly object syncRoot = new object();
        private DateTime created = DateTime.Now, written = DateTime.Now, accessed = DateTime.Now;
        private FileAttributes attributes = FileAttributes.Normal;

        public ADN(Stream stream) : this(stream, false, string.Empty) { }

        public ADN(Stream stream, bool ownsStream) : this(stream, ownsStream, string.Empty) { }

        public ADN(Stream stream, bool ownsStream, string name)
        {
            this.stream = stream;
            this.ownsStream = ownsStream;
            this.name = name ?? string.Empty;
        }

        protected override void EL(bool disposing)
        {
            Stream current = stream;
            stream = null;
            if (disposing && ownsStream && current != null)
                current.Dispose();
        }

        public string XL { get { return Path.GetFileName(name); } }
        public string Z { get { return name; } }
        public string DL { get { return Path.GetExtension(name); } }
        public string I { get { return YKN.Z(DL); } }
        public long JL { get { return stream.Length; } }

        public DateTime LL { get { return created; } set { created = value; } }
        public DateTime WL { get { return written; } set { written = value; } }
        public DateTime QL { get { return accessed; } set { accessed = value; } }
        public FileAttributes BL { get { return attributes; } set { attributes = value; } }

        public bool SL { get { return stream != null; } }
        public bool VL { get { return true; } }
        public void NL() { }
        public DDN PL { get { return OCX.g; } }

        public Stream HL(FileOptions options)
        {
            if (stream == null)
                throw new ObjectDisposedException(GetType().Name);
            return new UAW(stream, syncRoot);
        }
    }
}
