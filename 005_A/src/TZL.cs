using System;
using System.IO;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// The storage of a backup file: the archive itself is its one storage (QA), local, rooted at
    /// the archive's top; its size is the file's, and it can be written while the archive is
    /// open for writing. There is no other storage (NQ, BA), and nothing changes it (VA).
    /// </summary>
    internal class TZL : MTP
    {
        private CRL device;
        private Drive archive;

        public TZL(CRL device)
        {
            this.device = device;
            this.archive = new Drive(device);
        }

        public JTP NQ
        {
            get { return null; }
        }

        public JTP QA
        {
            get { return archive; }
        }

        public JTP BA
        {
            get { return null; }
        }

        public event EventHandler VA
        {
            add { }
            remove { }
        }

        public XJN I(SyncCompletedHandler completed, object state)
        {
            return new VJN(true, completed, state);
        }

        public EIN SyncState
        {
            get { return EIN.Completed; }
        }

        public int SyncVersion
        {
            get { return 0; }
        }

        public KIN DL
        {
            get { return KIN.Component; }
        }

        private class Drive : JTP
        {
            private CRL device;

            public Drive(CRL device)
            {
                this.device = device;
            }

            private long Size
            {
                get
                {
                    ARL file = device.a_;
                    return file != null && file.I ? new FileInfo(file.FullName).Length : 0L;
                }
            }

            public long I
            {
                get { return Size; }
            }

            public long Z
            {
                get { return 0L; }
            }

            public long DL
            {
                get { return Size; }
            }

            public QNP LL
            {
                get { return QNP.Local; }
            }

            public string WL
            {
                get { return string.Empty; }
            }

            public ATP QL
            {
                get { return ATP.Available; }
            }

            public bool BL
            {
                get { return device.a_ != null && device.a_.IsOpened; }
            }
        }
    }
}
