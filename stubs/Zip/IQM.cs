// Stands in for the zip output stream (sequential writer) of the zip library that the zip utility
// DLL (031_A) shipped renamed; it hands on to SharpZipLib's ZipOutputStream.
namespace A
{
    using System.IO;
    using ICSharpCode.SharpZipLib.Zip;

    public class IQM : ZipOutputStream
    {
        public IQM(Stream stream)
            : base(stream)
        {
        }

        /// <summary>Sets the compression level (0-9).</summary>
        public void Z(int level)
        {
            this.SetLevel(level);
        }

        /// <summary>Starts a new entry; the data written next belongs to it.</summary>
        public void Z(ZipEntry entry)
        {
            this.PutNextEntry(entry);
        }

        /// <summary>Ends the last entry and writes the central directory.</summary>
        public void I()
        {
            this.Finish();
        }
    }
}
