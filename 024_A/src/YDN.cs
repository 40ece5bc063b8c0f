using System;
using System.IO;

namespace A
{
    /// <summary>
    /// A writable target over a stream that is already open: ZL and GL each give their own position
    /// over it (UAW) and never close it; its owner keeps it.
    /// </summary>
    public class YDN : GDN
    {
        private readonly Stream stream;
        private readonly object syncRoot = new object();
        private DateTime created = DateTime.Now, written = DateTime.Now, accessed = DateTime.Now;
        private FileAttributes attributes = FileAttributes.Normal;

        public YDN(Stream stream)
        {
            this.stream = stream;
        }

        public string XL { get { return string.Empty; } }
        public string Z { get { return string.Empty; } }
        public string DL { get { return string.Empty; } }

        public DateTime LL { get { return created; } set { created = value; } }
        public DateTime WL { get { return written; } set { written = value; } }
        public DateTime QL { get { return accessed; } set { accessed = value; } }
        public FileAttributes BL { get { return attributes; } set { attributes = value; } }

        public bool SL { get { return stream != null; } }
        public bool VL { get { return true; } }
        public void NL() { }
        public DDN PL { get { return OCX.g; } }

        public Stream ZL(FileOptions options)
        {
            return new UAW(stream, syncRoot);
        }

        public Stream GL(AKN access, FileOptions options)
        {
            return new UAW(stream, syncRoot);
        }
    }
}
