// The writing members of the renamed zip file class (see EWM.cs), handing on to SharpZipLib's
// ZipFile.Add during an update (BeginUpdate .. CommitUpdate).
namespace A
{
    using System.IO;
    using ICSharpCode.SharpZipLib.Zip;

    public partial class EWM
    {
        /// <summary>
        /// A stream for a new entry of that name: what is written to it is added to the archive,
        /// compressed by the method, when the stream is closed.
        /// </summary>
        public Stream DL(string name, CompressionMethod method)
        {
            return new EntryWriter(this, name, method);
        }

        /// <summary>Adds an entry of that name holding what the input stream holds from here on.</summary>
        public void DL(Stream input, string name, CompressionMethod method)
        {
            MemoryStream data = new MemoryStream();
            input.CopyTo(data);
            this.Add(new EntrySource(data.ToArray()), name, method);
        }

        private sealed class EntrySource : IStaticDataSource
        {
            private readonly byte[] data;

            public EntrySource(byte[] data)
            {
                this.data = data;
            }

            public Stream GetSource()
            {
                return new MemoryStream(this.data, false);
            }
        }

        private sealed class EntryWriter : MemoryStream
        {
            private EWM archive;
            private readonly string name;
            private readonly CompressionMethod method;

            public EntryWriter(EWM archive, string name, CompressionMethod method)
            {
                this.archive = archive;
                this.name = name;
                this.method = method;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && this.archive != null)
                {
                    this.archive.Add(new EntrySource(this.ToArray()), this.name, this.method);
                    this.archive = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
