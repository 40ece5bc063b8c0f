/*
 * Directory entry whose QL joins a child name onto the directory's full path and returns an AAW
 * write entry for it.
 */
using System.IO;
namespace A
{
    public class MAW : DTW, CAW
    {
        public MAW(string path) : base(new DirectoryInfo(path))
        {
        }
        public MAW(DirectoryInfo directory) : base(directory)
        {
        }

        public FAW QL(string name)
        {
            return new AAW(Path.Combine(this.at.FullName, name));
        }
    }
}
