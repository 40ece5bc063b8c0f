using System.Drawing;

namespace A
{
    /// <summary>
    /// An iTunes backup folder opened as a device, as 005's CRL opens the program's own backup
    /// file: the backup (ZW) and its calendar service (ZL, an MXO that reads the calendar database
    /// the backup holds; YMP names it EL). A backup folder has no connection and offers none of
    /// the other services, so those are null.
    /// </summary>
    internal class FRO : YMP
    {
        private SXO backup;

        private MXO calendar;

        /// <summary>
        /// XXO.nb opens its backup with true, a backup that SXO lists opens itself with false;
        /// nothing in these files reads the flag back.
        /// </summary>
        public FRO(SXO backup, bool flag)
        {
            this.backup = backup;
        }

        public SXO ZW
        {
            get { return backup; }
        }

        /// <summary>
        /// Created on first use and kept.
        /// </summary>
        public MXO ZL
        {
            get
            {
                if (calendar == null)
                {
                    calendar = new MXO(this);
                }
                return calendar;
            }
        }

        SIP YMP.EL
        {
            get { return ZL; }
        }

        public RUQ VW { get { return null; } }
        public OXP AW { get { return null; } }
        public VXP LW { get { return null; } }
        public KMP PL { get { return KMP.I; } }
        public AAP NL { get { return null; } }
        public NTP WW { get { return null; } }
        public MTP QW { get { return null; } }
        public TMP JW { get { return null; } }
        public WRP BW { get { return null; } }
        public ZAP TL { get { return null; } }
        public XAP HL { get { return null; } }
        BAP YMP.ZL { get { return null; } }
        public UJP GL { get { return null; } }
        public ZNP JL { get { return null; } }
        public SNP YL { get { return null; } }
        public YIP KL { get { return null; } }

        /// <summary>
        /// A backup on disk is always at hand, as 005's CRL says of its backup file.
        /// </summary>
        public bool LL
        {
            get { return true; }
        }

        public Bitmap QL()
        {
            return null;
        }

        /// <summary>
        /// The backup holds no open file or connection, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
