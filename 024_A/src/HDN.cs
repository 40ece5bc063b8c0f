using System.IO;

namespace A
{
    /// <summary>
    /// A local file as a writable target (the writable twin of XDN).
    /// </summary>
    public class HDN : VCX
    {
        public HDN(FileInfo file) : base(file) { }
        public HDN(string path) : base(path) { }

        public static GDN BW(string path)
        {
            return new HDN(path);
        }
    }
}
