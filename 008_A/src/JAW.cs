/*
 * Read-only file entry: LL calls OpenRead on the value VHW.I derives from at and wraps the stream
 * in an STW, passing true.
 */
using System.IO;
namespace A
{
    public class JAW : DTW, GAW, EAW
    {
        public JAW(string path) : base(path)
        {
        }
        public JAW(FileInfo inf) : base(inf)
        {
        }

        public System.Runtime.InteropServices.ComTypes.IStream LL(int sizeChunk)
        {
            return new STW(VHW.I(this.at).OpenRead(), true);
        }
    }
}
