using System.IO;

namespace A
{
    /// <summary>
    /// A file that is not there: 005's backup archive raises it for a missing package file or
    /// entry, with the path it looked for.
    /// </summary>
    public class XOB : FileNotFoundException
    {
        public XOB(string path)
            : base(null, path)
        {
        }
    }
}
