// Stands in for the CRC-32 checksum of the zip library that the zip utility DLL (031_A) shipped
// renamed; it hands on to SharpZipLib's Crc32.
namespace A
{
    using ICSharpCode.SharpZipLib.Checksum;

    public class WDM
    {
        private readonly Crc32 crc = new Crc32();

        /// <summary>The checksum so far.</summary>
        public long I
        {
            get { return this.crc.Value; }
        }

        /// <summary>Starts again.</summary>
        public void Z()
        {
            this.crc.Reset();
        }

        /// <summary>Adds the bytes to the checksum.</summary>
        public void DL(byte[] buffer)
        {
            this.crc.Update(buffer);
        }
    }
}
