/*
 * Directory entry whose WL joins a child name onto the directory's full path and returns a JAW
 * read entry for it.
 */
using System.IO;
namespace A
{
    public class IAW : DTW, KAW
    {
        public IAW(string path) : base(new DirectoryInfo(path))
        {
        }
        public IAW(DirectoryInfo dir) : base(dir)
        {
        }

        public EAW WL(string name)
        {
            return new JAW(Path.Combine(this.at.FullName, name));
        }
    }
}
