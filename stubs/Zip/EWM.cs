// Stands in for the zip file class (random access archive) of the zip library that the zip
// utility DLL (031_A) shipped renamed; it is SharpZipLib's ZipFile, whose own members the callers
// use, with what ZipFile lacks: an entry's data stream that reports the entry's size as its
// Length (the copy tasks read it for progress), and the writing members in EWM.Write.cs.
namespace A
{
    using System.IO;
    using ICSharpCode.SharpZipLib.Zip;

    public partial class EWM : ZipFile
    {
        public EWM(string name)
            : base(name)
        {
        }

        public EWM(Stream stream)
            : base(stream)
        {
        }

        /// <summary>Stream of an entry's uncompressed data; its Length is the entry's size.</summary>
        public Stream DL(ZipEntry entry)
        {
            return new EntryStream(this.GetInputStream(entry), entry.Size);
        }

        /// <summary>Stream of the uncompressed data of the entry at that index; its Length is the entry's size.</summary>
        public Stream DL(long index)
        {
            return new EntryStream(this.GetInputStream(index), this[(int)index].Size);
        }
    }
}
