using System;

namespace A
{
    /// <summary>
    /// A BlackBerry Desktop backup (WFL) opened as a device: 007's reader of .bbb/.ipd backups
    /// (CPW) gives its device information, file system (the backup's reader GNW), contacts and
    /// media. A backup has no connection, and the services a backup does not hold are null, as
    /// 005's backup device leaves them; disposing it closes the archive.
    /// </summary>
    internal class GFL : YMP
    {
        private readonly CPW device;

        public GFL(WFL backup)
        {
            this.device = new CPW(backup.Z);
        }

        public RUQ VW { get { return null; } }

        public OXP AW { get { return device.AW; } }

        public VXP LW { get { return null; } }

        public KMP PL { get { return KMP.DL; } }

        public AAP NL { get { throw new NotSupportedException(); } }

        public NTP WW { get { return null; } }

        public MTP QW { get { return null; } }

        public TMP JW { get { return device.JW; } }

        public WRP BW { get { return device.BW; } }

        public ZAP TL { get { return null; } }

        public XAP HL { get { return device.HL; } }

        public BAP ZL { get { return null; } }

        public UJP GL { get { return null; } }

        public ZNP JL { get { return null; } }

        public SNP YL { get { throw new NotSupportedException(); } }

        public YIP KL { get { return null; } }

        public SIP EL { get { return null; } }

        public bool LL { get { return true; } }

        public System.Drawing.Bitmap QL()
        {
            return null;
        }

        public void Dispose()
        {
            device.JW.UL();
        }
    }
}
