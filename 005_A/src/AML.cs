using System;
using ZALRELIN.Device;

namespace A
{
    class AML : WRP, PJP
    {
        CRL _device;
        IJL _photos;
        RJL _documents;
        BackupDevice.AccountList _calendars;
        BackupDevice.AppleLabelList _memos;
        EIN result;

        public AML(CRL RT)
        {
            _device = RT;
            _photos = new IJL(this);
            _documents = new RJL(this);
            _calendars = new BackupDevice.AccountList(this);
            _memos = new BackupDevice.AppleLabelList(this);
        }

        public SRP EJ
        {
            get
            {
                return _photos;
            }
        }

        public XRP BO
        {
            get { return _documents; }
        }

        public NRP CT
        {
            get { return _calendars; }
        }

        public BRP UT
        {
            get { return _memos; }
        }

        public IRP FB
        {
            get
            {
                return IRP.All;
            }
        }

        public XJN I(ZALRELIN.Device.SyncCompletedHandler I, object Z)
        {
            QAN sync = new QAN(OnSyncCompleted, I, null, Z);
            sync.YV(_calendars.JU(null, GSN.Code));
            sync.YV(_documents.JU(null, GSN.Code));
            sync.YV(_memos.JU(null, GSN.Code));
            sync.YV(_photos.JU(null, GSN.Code));

            sync.PL();

            return sync;
        }

        void OnSyncCompleted(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            // Any value other than PRN.Succeed counts as failure, so SyncState becomes EIN.Faild.
            if (e.Result == PRN.Succeed)
            {
                result = EIN.Successful;
            }
            else
            {
                result = EIN.Faild;
            }
        }

        #region PJP Members

        /// <summary>
        /// Clears the lists without contacting the device and sets result to success, so a later
        /// Client request in XW returns at once instead of syncing.
        /// </summary>
        public XJN SW(ZALRELIN.Device.SyncCompletedHandler I, object Z)
        {
            _calendars.Clear();
            _photos.ListClear();
            _documents.ListClear();
            _memos.Clear();
            result = EIN.Successful;

            return new VJN(true, I, Z);
        }

        public XJN XW(SJP I, ZALRELIN.Device.SyncCompletedHandler Z, object DL)
        {
            switch (I)
            {
                case SJP.Server:
                    return new VJN(true, Z, DL);

                case SJP.Client:
                    {
                        // A Client request skips the device when the last sync or reset succeeded;
                        // otherwise it runs the combined sync through I.
                        if (SyncState == EIN.Successful)
                        {
                            return new VJN(true, Z, DL);
                        }
                        return this.I(Z, DL);
                    }

                // Both resets every list through SW rather than syncing.
                case SJP.Both:
                    return SW(Z, DL);

                default:
                    throw new ArgumentOutOfRangeException("direction");

            }
        }

        public XJN NW(SJP I, ZALRELIN.Device.SyncCompletedHandler Z, object DL)
        {
            return null;
        }

        public CRL JU
        {
            get
            {
                return _device;
            }
        }
        #endregion

        public EIN SyncState
        {
            get
            {
                return result;
            }
        }

        public int SyncVersion
        {
            get
            {
                // Adds the four lists' counters, so a change in any one changes the total; for
                // example, 3 + 1 + 0 + 2 gives 6.
                return _calendars.SyncVersion
+ _documents.AU
+ _memos.SyncVersion
+ _photos.AU;
            }
        }

        public KIN DL
        {
            get
            {
                return KIN.Fast;
            }
        }
    }
}
