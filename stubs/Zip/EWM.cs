// Stands in for the zip file class (random access archive) of the zip library that the zip
// utility DLL (031_A) shipped renamed; it hands on to SharpZipLib's ZipFile. Only the members
// that the files call and that C# can hold under one name.
namespace A
{
    using System.Collections.Generic;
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

        /// <summary>Password of the archive's encrypted entries.</summary>
        public string LL
        {
            set { this.Password = value; }
        }

        /// <summary>Whether an update is in progress.</summary>
        public bool BL
        {
            get { return this.IsUpdating; }
        }

        public new IEnumerator<ZipEntry> GetEnumerator()
        {
            for (int index = 0; index < this.Count; index++)
            {
                yield return this[index];
            }
        }

        /// <summary>The entry of that name, or null.</summary>
        public ZipEntry DL(string name)
        {
            return this.GetEntry(name);
        }

        /// <summary>Index of the entry of that name, or -1.</summary>
        public int DL(string name, bool ignoreCase)
        {
            return this.FindEntry(name, ignoreCase);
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

        /// <summary>Closes the archive.</summary>
        public void DL()
        {
            this.Close();
        }

        /// <summary>Commits the update in progress.</summary>
        public void WL()
        {
            this.CommitUpdate();
        }

        /// <summary>Adds a directory entry (during an update).</summary>
        public void VL(string name)
        {
            this.AddDirectory(name);
        }
    }
}
