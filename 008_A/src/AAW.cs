/*
 * Creates a writable file entry: BL calls Create on the value VHW.I derives from at and wraps the
 * result in an STW, passing true.
 */
using System.IO;
namespace A
{
    public class AAW : DTW, GAW, FAW
    {
        public AAW(string path) : base(path)
        {
        }
        public AAW(FileInfo inf) : base(inf)
        {
        }

        public System.Runtime.InteropServices.ComTypes.IStream BL(int sizeChunk)
        {
            return new STW(VHW.I(this.at).Create(), true);
        }
    }
}
