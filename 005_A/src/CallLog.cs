using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace A
{
    #region CallLogSync
    internal class NML : YIP, PJP
    {
        CRL _device;
        IML _callLogs;

        public NML(CRL device)
        {
            _device = device;
            _callLogs = new IML(this);
        }

        public XJN SW(ZALRELIN.Device.SyncCompletedHandler I, object Z)
        {
            // ResetCallLogs is handed to YMN through an OMN delegate along with the caller's
            // handler and state.
            YMN sync = new YMN(new OMN(ResetCallLogs), null, I, Z);
            sync.PL();
            return sync;
        }

        private bool ResetCallLogs(YMN I, object Z)
        {
            // The state is set to success before PKQ.JU is called, and the method always returns
            // true.
            _callLogs.ListClear();
            _callLogs.SyncState = EIN.Successful;
            ((PKQ)_callLogs).JU();
            return true;
        }

        public XJN XW(SJP I, ZALRELIN.Device.SyncCompletedHandler Z, object DL)
        {
            switch (I)
            {
                case SJP.Server:
                    return new VJN(true, Z, DL);

                case SJP.Client:
                    {
                        if (_callLogs.SyncState == EIN.Successful)
                        {
                            return new VJN(true, Z, DL);
                        }
                        return _callLogs.I(Z, DL);
                    }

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
            get { return _device; }
        }

        public KIP TB
        {
            get { return _callLogs; }
        }

        public XJN HB(ZALRELIN.Device.SyncCompletedHandler I)
        {
            // Always throws, so callers must not use HB on this type.
            throw new NotSupportedException();
        }

        public event UIP ZB
        {
            // Subscriptions are accepted and dropped, so handlers added to ZB never run.
            add { }
            remove { }
        }

        public EIP TW
        {
            get { return EIP.None; }
        }
    }
    #endregion

    #region CallLogList
    internal class IML : AAL<RML, FIP>, KIP
    {
        private const string CALLOG_LIST_FILE_NAME = "Calllogs.list";

        NML _owner;
        /// <summary>
        /// Highest call id loaded or issued. It only grows, and new entries take the next value.
        /// </summary>
        int _callogId;

        public IML(NML owner)
        {
            _owner = owner;
        }

        protected override bool PA(YMN I, object Z)
        {
            var list = new TTL();
            list.Calllog = GetRecords<HTL>();

            bool saved = _owner.JU.JW.FL(CALLOG_LIST_FILE_NAME, list);
            if (saved) AcceptChanges();

            return saved;
        }

        protected override bool SA(YMN I, object Z)
        {
            ListClear();

            // A null result from FL, or a null Calllog array, leaves the list empty and still
            // returns true.
            var records = _owner.JU.JW.FL<TTL>(CALLOG_LIST_FILE_NAME);
            if (records != null)
            {
                if (records.Calllog != null)
                {
                    // The rewrite applies only when the OS type is HOB.G_old and the manufacturer
                    // string differs, ignoring case, from the one compared here.
                    bool convert = _owner.JU.AW.OSType == HOB.G_old
                        && !string.Equals(_owner.JU.AW.Manufacturer, "LG", StringComparison.OrdinalIgnoreCase);

                    foreach (var record in records.Calllog)
                    {
                        if (convert)
                        {
                            // For example, CalllogIn with Duration 30 becomes CalllogOutMissing
                            // and with Duration 0 stays CalllogIn. CalllogInMissing with Duration
                            // 30 becomes CalllogOut, and CalllogOut always becomes CalllogIn. The
                            // last two cases keep their type, and any other type is untouched.
                            switch (record.CallType)
                            {
                                case CIP.CalllogOut:
                                    record.CallType = CIP.CalllogIn;
                                    break;

                                case CIP.CalllogInMissing:
                                    record.CallType = record.Duration > 0 ? CIP.CalllogOut : CIP.CalllogInMissing;
                                    break;

                                case CIP.CalllogIn:
                                    record.CallType = record.Duration > 0 ? CIP.CalllogOutMissing : CIP.CalllogIn;
                                    break;

                                case CIP.CalllogOutMissing:
                                    record.CallType = CIP.CalllogOutMissing;
                                    break;

                                case CIP.CalllogInMissing2:
                                    record.CallType = CIP.CalllogInMissing2;
                                    break;
                            }
                        }

                        RML c = new RML(_owner, record);
                        ListAdd(c);
                        // Loading ids 4 and 9 makes the next Z return id 10.
                        if (c.NL > _callogId) _callogId = c.NL;

                        c.DH();
                    }
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// The id is assigned here rather than in RML, so every new entry is numbered past the
        /// loaded ones.
        /// </summary>
        public FIP Z(string CM, DateTime WJ, TimeSpan FN, CIP FT)
        {
            RML callLog = new RML(_owner, CM, WJ, FN, FT);
            callLog.NL = ++_callogId;

            Add(callLog);

            return callLog;
        }

        public FIP UQ(int I)
        {
            FIP callLog = null;

            foreach (FIP item in (IEnumerable<FIP>)this)
            {
                if (item.NL == I)
                {
                    callLog = item;
                    break;
                }
            }

            return callLog;
        }

        void KIP.RemoveAt(int I)
        {
            base.RemoveAt(I);
        }

        FIP KIP.this[int I]
        {
            get
            {
                return base[I];
            }
        }
    }
    #endregion

    #region CallLog
    /// <summary>
    /// Call entry over an HTL record. Time passes through ZZL.I when the entry is created and
    /// through ZZL.Z when WJ reads it.
    /// </summary>
    internal class RML : QAL<HTL>, FIP
    {
        NML _callogs;

        /// <summary>
        /// Takes a loaded record unchanged; WJ still applies ZZL.Z to its Time.
        /// </summary>
        public RML(NML calllogs, HTL record)
        {
            _callogs = calllogs;

            this.QT = record;
        }

        /// <summary>
        /// Duration is stored in seconds, so 90.5 s becomes 90.5. Contact fields, Read and Id are
        /// left unset.
        /// </summary>
        public RML(NML calllogs, string number, DateTime whenit, TimeSpan duration, CIP type)
        {
            _callogs = calllogs;

            this.QT.Number = number;
            this.QT.Time = ZZL.I(whenit);
            this.QT.Duration = duration.TotalSeconds;
            this.QT.CallType = type;
        }

        #region FIP Members
        public string CM
        {
            get { return QT.Number; }
        }

        public DateTime WJ
        {
            get { return ZZL.Z(QT.Time); }
        }

        public TimeSpan FN
        {
            // Reverses the seconds storage, so 90.5 reads back as 1 minute 30.5 seconds.
            get { return TimeSpan.FromSeconds(QT.Duration); }
        }

        public CIP FT
        {
            get { return QT.CallType; }
        }

        public int BJ
        {
            get { return QT.ContactId; }
        }

        public string GB
        {
            get { return QT.ContactName; }
        }

        public int NL
        {
            get { return QT.Id; }
            set { QT.Id = value; }
        }

        public bool PJ
        {
            get { return QT.Read; }
            set { QT.Read = value; }
        }
        #endregion

        XJN WRN.LL(ZALRELIN.Device.SyncItemCompletedHandler I, object Z)
        {
            return LL(I, Z);
        }
    }
    #endregion
}
