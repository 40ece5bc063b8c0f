/*
 * Holds the identity of one attached device (id, product id, UDID, location) and resolves its
 * pairing state lazily. PairRecord loads a record by UDID on first read and copies its host ID and
 * system BUID into the fields. HostID and SystemBuid then fall back to that record, and finally to
 * a freshly made value. OnPaired and OnUnPaired update the paired flag and the cached record, then
 * raise Paired and UnPaired. Subscriptions to those events use compare-exchange loops, and Lock
 * hands out a shared object for callers to synchronize on.
 */
namespace ZALRELIN.Device.IOS.Protocols
{
    using System;
    using A;
    using System.Threading;

    public class AMDeviceId
    {
        private int deviceId;
        private int productId;
        private string udid;
        private int location;
        private string systemBuid;
        private string hostId;
        /// <summary>
        /// True from construction until Dispose; IsArrived reports it.
        /// </summary>
        private bool arrived;
        private bool hasPaired;
        private PairRecordData pairRecord;
        private AMDeviceNotificationTask task;
        private EventHandler onPaired;
        private EventHandler onUnPaired;
        /// <summary>
        /// Starts true; only code with internal access can change it, through NeedSendEscrowBag.
        /// </summary>
        private bool needSendEscrowBag = true;
        private object pLock = new object();

        public AMDeviceId(int deviceId, int productId, string udid, int location)
        {
            // A placeholder UDID of "(null)", matched case-insensitively, gets the device id
            // appended so devices without a real UDID stay distinct; for example "(null)" with
            // deviceId 7 becomes "(null)_7".
            if (string.Equals(udid, "(null)", StringComparison.OrdinalIgnoreCase))
            {
                udid = udid + string.Format("_{0}", deviceId);
            }
            this.deviceId = deviceId;
            this.productId = productId;
            this.udid = udid;
            this.location = location;
            this.arrived = true;

            CancelTask();
        }

        /// <summary>
        /// Clears the arrival flag so IsArrived turns false, then releases any notification task.
        /// </summary>
        public void Dispose()
        {
            this.arrived = false;
            CancelTask();
        }

        private void CancelTask()
        {
            // The field is copied to a local and nulled before Dispose is called, so a repeated
            // call finds null and does not dispose the same task twice.
            AMDeviceNotificationTask task = this.task;
            if (task != null)
            {
                this.task = null;
                task.Dispose();
            }
        }

        /// <summary>
        /// State "unpair" drops the notification task and calls Pair on a LockdownClient that the
        /// using block disposes; state "pair" only reads SystemBuid, which creates and writes a
        /// BUID if none is stored yet.
        /// </summary>
        private void Device_Paired(object sender, string state)
        {
            if (state == "unpair")
            {
                this.CancelTask();
                using (LockdownClient client = new LockdownClient(this))
                {
                    LockdownErrorCode code = client.Pair();
                }
            }
            else if (state == "pair")
            {
                string systemBUID = this.SystemBuid;
            }
        }

        public void OnPaired()
        {
            this.CancelTask();
            this.hasPaired = true;
            // Reading the delegate into a local before the null check means a concurrent
            // unsubscribe cannot null it between the check and the call.
            EventHandler onPaired = this.onPaired;
            if (onPaired != null)
            {
                onPaired(this, EventArgs.Empty);
            }
        }

        public void OnUnPaired()
        {
            // Dropping the cached record makes the next PairRecord read call PairingRecords.Load
            // again for this UDID.
            this.pairRecord = null;
            this.hasPaired = false;
            EventHandler onUnPaired = this.onUnPaired;
            if (onUnPaired != null)
            {
                onUnPaired(this, EventArgs.Empty);
            }
        }

        private string GenerateHostId()
        {
            // Only the first 8 of the 16 random bytes are read, as an unsigned 64-bit value, so
            // the result is a decimal string of 1 to 20 digits.
            byte[] data = new byte[16];
            new Random().NextBytes(data);
            return BitConverter.ToUInt64(data, 0).ToString();
        }

        public void RenewHostID()
        {
            this.hostId = GenerateHostId();
            // The new id reaches the record only if one is already cached; this method does not
            // trigger a load.
            PairRecordData pairRecord = this.pairRecord;
            if (pairRecord != null)
            {
                pairRecord.HostID = this.hostId;
            }
        }

        public void InvalidPairRecord()
        {
            // Reads the field rather than PairRecord, so nothing is loaded and the call does
            // nothing when no record is cached.
            PairRecordData pairRecord = this.pairRecord;
            if (pairRecord != null)
            {
                pairRecord.Invalid();
            }
        }

        public void InvalidEscrowBag()
        {
            PairRecordData pairRecord = this.pairRecord;
            if (pairRecord != null)
            {
                pairRecord.InvalidEscrowBag();
            }
        }

        public int Id
        {
            get
            {
                return this.deviceId;
            }
        }

        public string UDID
        {
            get
            {
                return this.udid;
            }
        }

        public int ProductId
        {
            get
            {
                return this.productId;
            }
        }

        public int Location
        {
            get
            {
                return this.location;
            }
        }

        public bool IsArrived
        {
            get
            {
                return this.arrived;
            }
        }

        public PairRecordData PairRecord
        {
            get
            {
                // When Load returns null the field stays null, so every later read tries the load
                // again. A non-empty HostID on the record overwrites the cached host id, while the
                // record's SystemBUID is copied only when the field is blank.
                PairRecordData pairRecord = this.pairRecord;
                if (pairRecord == null)
                {
                    this.pairRecord = pairRecord = PairingRecords.Load(this.udid);
                }
                if (pairRecord != null)
                {
                    if (!string.IsNullOrEmpty(pairRecord.HostID))
                    {
                        this.hostId = pairRecord.HostID;
                    }
                    if (Utility.StringHelper.IsNullOrWhiteSpace(this.systemBuid))
                    {
                        this.systemBuid = pairRecord.SystemBUID;
                    }
                }
                return pairRecord;
            }
            set
            {
                // Assigning the same instance is ignored; hostId and systemBuid are not refreshed
                // from the new record.
                if (!ReferenceEquals(value, this.pairRecord))
                {
                    PairRecordData data = this.pairRecord;
                    this.pairRecord = value;
                }
            }
        }

        public string HostID
        {
            get
            {
                // Lookup order: cached field, then the record through PairRecord (which may load
                // it), then a generated id. A generated id stays only in this field and is not
                // written into the record.
                if (string.IsNullOrEmpty(this.hostId))
                {
                    PairRecordData pairRecord = this.PairRecord;
                    if (pairRecord != null)
                    {
                        this.hostId = pairRecord.HostID;
                    }
                }
                if (string.IsNullOrEmpty(this.hostId))
                {
                    this.hostId = this.GenerateHostId();
                }
                return this.hostId;
            }
        }

        public string SystemBuid
        {
            get
            {
                // A blank value is first read from PairingRecords; if that is still blank, a new
                // BUID is created and written, so later reads return the same value.
                if (Utility.StringHelper.IsNullOrWhiteSpace(this.systemBuid))
                {
                    PairingRecords.TryReadSystemBuid(out this.systemBuid);
                    if (Utility.StringHelper.IsNullOrWhiteSpace(this.systemBuid))
                    {
                        this.systemBuid = PairingRecords.CreateSystemBuid();
                        bool flag = PairingRecords.WriteSystemBuid(this.systemBuid);
                    }
                }
                return this.systemBuid;
            }
        }

        internal object Lock
        {
            get
            {
                return this.pLock;
            }
        }

        public Session NewSession
        {
            get
            {
                // Each read builds and starts a new Session and returns it whatever Start returns.
                Session session = new Session(this);
                LockdownErrorCode code = session.Start();
                return session;
            }
        }

        public bool HavePairedRecord
        {
            get
            {
                // Goes through PairRecord, so asking this can call PairingRecords.Load.
                return (this.PairRecord != null);
            }
        }

        public bool HasPaired
        {
            get
            {
                // Changes only through OnPaired and OnUnPaired.
                return this.hasPaired;
            }
        }

        public bool NeedSendEscrowBag
        {
            get
            {
                return this.needSendEscrowBag;
            }
            internal set
            {
                this.needSendEscrowBag = value;
            }
        }

        public event EventHandler Paired
        {
            add
            {
                // Combine onto the current list and swap it in only if the field still holds that
                // list; if another thread changed it meanwhile, retry with the value
                // CompareExchange returned.
                EventHandler onPaired = this.onPaired;
                EventHandler handler;
                do
                {
                    handler = onPaired;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onPaired = Interlocked.CompareExchange<EventHandler>(ref this.onPaired, handler3, handler);
                }
                while (onPaired != handler);
            }
            remove
            {
                EventHandler onPaired = this.onPaired;
                EventHandler handler;
                do
                {
                    handler = onPaired;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onPaired = Interlocked.CompareExchange<EventHandler>(ref this.onPaired, handler3, handler);
                }
                while (onPaired != handler);
            }
        }

        /// <summary>
        /// Same compare-exchange loop as Paired, applied to the unpaired handlers.
        /// </summary>
        public event EventHandler UnPaired
        {
            add
            {
                EventHandler onUnPaired = this.onUnPaired;
                EventHandler handler;
                do
                {
                    handler = onUnPaired;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    onUnPaired = Interlocked.CompareExchange<EventHandler>(ref this.onUnPaired, handler3, handler);
                }
                while (onUnPaired != handler);
            }
            remove
            {
                EventHandler onUnPaired = this.onUnPaired;
                EventHandler handler;
                do
                {
                    handler = onUnPaired;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    onUnPaired = Interlocked.CompareExchange<EventHandler>(ref this.onUnPaired, handler3, handler);
                }
                while (onUnPaired != handler);
            }
        }
    }
}
