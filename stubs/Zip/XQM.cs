// Stands in for the zip input stream (sequential reader) of the zip library that the zip utility
// DLL (031_A) shipped renamed; it hands on to SharpZipLib's ZipInputStream.
namespace A
{
    using System.IO;
    using ICSharpCode.SharpZipLib.Zip;

    public class XQM : ZipInputStream
    {
        public XQM(Stream stream)
            : base(stream)
        {
        }

        /// <summary>Moves to the next entry; null at the end.</summary>
        public ZipEntry Z()
        {
            return this.GetNextEntry();
        }

        /// <summary>Closes the reader (and the stream under it when it owns it).</summary>
        public void DL()
        {
            this.Close();
        }
    }
}
