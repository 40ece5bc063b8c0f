/*
 * QCX is a BCX with the same two constructors and no added behaviour.
 */
using System.IO;

namespace A
{
    public class QCX : BCX
    {
        public QCX(DirectoryInfo directory) : base(directory) { }
        public QCX(string path) : base(path) { }
    }
}
