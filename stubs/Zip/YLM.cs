// Stands in for the zip entry class of the zip library that the zip utility DLL (031_A) shipped
// renamed; it hands on to SharpZipLib's ZipEntry. Only the members that the files call.
namespace A
{
    using System;
    using ICSharpCode.SharpZipLib.Zip;

    public class YLM
    {
        public YLM(string name)
            : this(new ZipEntry(name))
        {
        }

        public YLM(ZipEntry entry)
        {
            this.Entry = entry;
        }

        /// <summary>The SharpZipLib entry this one hands on to.</summary>
        public ZipEntry Entry { get; private set; }

        /// <summary>The entry's name (path inside the archive).</summary>
        public string I
        {
            get { return this.Entry.Name; }
        }

        /// <summary>
        /// The entry's time. The callers name it I as they name the entry's name, which C# cannot
        /// hold twice; they use this name instead.
        /// </summary>
        public DateTime DateTime
        {
            get { return this.Entry.DateTime; }
            set { this.Entry.DateTime = value; }
        }

        /// <summary>Uncompressed size.</summary>
        public long LL
        {
            get { return this.Entry.Size; }
            set { this.Entry.Size = value; }
        }

        /// <summary>CRC-32 of the uncompressed data.</summary>
        public long QL
        {
            get { return this.Entry.Crc; }
            set { this.Entry.Crc = value; }
        }

        /// <summary>Whether the entry is a file.</summary>
        public bool PL
        {
            get { return this.Entry.IsFile; }
        }

        /// <summary>Whether the entry is a directory.</summary>
        public bool OL
        {
            get { return this.Entry.IsDirectory; }
        }
    }
}
