namespace A
{
    using System;
    using System.IO;

    public class TAB : TXJ, ZYJ, VYJ, CYJ, XXJ, ZXJ, YXJ, UXJ, AYJ
    {
        private WEB fileSystem;
        private string path;
        private WEB.VEB entry;

        public TAB(WEB fileSystem, string path)
        {
            this.fileSystem = fileSystem;
            this.path = path;
        }

        public TAB(WEB fileSystem, WEB.VEB entry)
        {
            this.fileSystem = fileSystem;
            this.path = entry.qv;
            this.entry = entry;
        }

        private void LoadEntry()
        {
            this.entry = this.fileSystem.afn(this.path);
            if (this.entry == null)
            {
                this.entry = new WEB.VEB(this.path);
            }
        }

        public string I
        {
            get
            {
                this.LoadEntry();
                return RUK.I(this.entry.Z);
            }
        }

        public string Z =>
            this.path;

        public string AB
        {
            get
            {
                this.LoadEntry();
                return Path.GetExtension(this.entry.Z).TrimStart(new char[] { '.' });
            }
        }

        public DateTime BB
        {
            get
            {
                this.LoadEntry();
                return this.entry.qw;
            }
            set
            {
                if (this.entry == null)
                {
                    this.LoadEntry();
                }
                this.entry.qw = value;
            }
        }

        public DateTime CB
        {
            get
            {
                this.LoadEntry();
                return this.entry.qx;
            }
            set
            {
                if (this.entry == null)
                {
                    this.LoadEntry();
                }
                this.entry.qx = value;
            }
        }

        public DateTime DB
        {
            get
            {
                this.LoadEntry();
                return this.entry.qy;
            }
            set
            {
                if (this.entry == null)
                {
                    this.LoadEntry();
                }
                this.entry.qy = value;
            }
        }

        public FileAttributes EB
        {
            get
            {
                this.LoadEntry();
                if (this.entry.I == XEB.AB)
                {
                    return (FileAttributes.Directory | FileAttributes.Device);
                }
                return FileAttributes.Device;
            }
            set
            {
            }
        }

        public bool FB =>
            true;

        public BYJ GB
        {
            get
            {
                this.LoadEntry();
                XEB type = this.entry.I;
                if ((type & XEB.AB) == XEB.AB)
                {
                    return BYJ.Z;
                }
                if ((type & XEB.Z) == XEB.Z)
                {
                    return BYJ.AB;
                }
                if ((type & XEB.EB) == XEB.EB)
                {
                    return BYJ.BB;
                }
                return BYJ.I;
            }
        }

        public DYJ HB =>
            RWJ.I;

        public bool IB =>
            this.fileSystem.GB(this.path);

        public string JB
        {
            get
            {
                this.LoadEntry();
                return this.entry.Z;
            }
        }

        public void KB()
        {
            WEB.VEB current = this.fileSystem.afn(this.path);
            if (current != null)
            {
                this.entry = current;
            }
        }

        public void LB()
        {
            this.fileSystem.afk(this.path);
        }

        public long MB
        {
            get
            {
                this.LoadEntry();
                return this.entry.qu;
            }
        }

        public bool NB =>
            false;

        public LXJ OB
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public Stream PB(FileOptions options) =>
            this.fileSystem.DB(this.path);

        public Stream QB(FileOptions options) =>
            this.fileSystem.EB(this.path);

        public Stream RB(PUK mode, FileOptions options)
        {
            switch (mode)
            {
                case PUK.AB:
                    return this.fileSystem.DB(this.path, PEB.AB);

                case PUK.I:
                    return this.fileSystem.DB(this.path, PEB.Z);

                case PUK.Z:
                    return this.fileSystem.DB(this.path, PEB.BB);
            }
            throw new ArgumentException("FileMode not supported.");
        }

        public void SB(WXJ source, bool overwrite)
        {
            using (Stream input = KYJ.AB((VYJ) source))
            {
                using (Stream output = this.PB(FileOptions.SequentialScan))
                {
                    FYJ.I(output, input);
                }
            }
        }
    }
}
