namespace A
{
    using System;
    using System.Security.Cryptography;

    public class Device
    {
        private int deviceId;
        private int productId;
        private string serialNumber;
        private int locationId;
        private string systemBuid;
        private string hostId;
        private bool isValid;
        private bool isConnected;
        private bool isEnabled = true;
        private object syncRoot = new object();
        private JBL pairRecord;
        private ILL service;

        public Device(int deviceId, int productId, string serialNumber, int locationId)
        {
            if (string.Equals(serialNumber, KOL.I(31003), StringComparison.OrdinalIgnoreCase))
            {
                serialNumber = OPL.I(serialNumber, string.Format(KOL.I(31084), deviceId));
            }
            this.deviceId = deviceId;
            this.productId = productId;
            this.serialNumber = serialNumber;
            this.locationId = locationId;
            this.isValid = true;
            this.CloseService();
        }

        public void Invalidate()
        {
            this.isValid = false;
            this.CloseService();
        }

        private void CloseService()
        {
            ILL current = this.service;
            if (current != null)
            {
                this.service = VIL.I;
                ((VMN) current).Dispose();
            }
        }

        public void NotifyConnected()
        {
            this.CloseService();
            this.isConnected = true;
            EventHandler handler = this.Connected;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void NotifyDisconnected()
        {
            this.pairRecord = BIL.I;
            this.isConnected = false;
            EventHandler handler = this.Disconnected;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private string GenerateHostId()
        {
            byte[] buffer = COL.I(0x10);
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(buffer);
            }
            return BitConverter.ToUInt64(buffer, 0).ToString();
        }

        public void RegenerateHostId()
        {
            this.hostId = this.GenerateHostId();
            JBL record = this.pairRecord;
            if (record != null)
            {
                record.I = this.hostId;
            }
        }

        public void SavePairRecord()
        {
            JBL record = this.pairRecord;
            if (record != null)
            {
                record.I();
            }
        }

        public void ClearPairRecord()
        {
            JBL record = this.pairRecord;
            if (record != null)
            {
                record.Z();
            }
        }

        public int DeviceId
        {
            get
            {
                return this.deviceId;
            }
        }

        public string SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
        }

        public int ProductId
        {
            get
            {
                return this.productId;
            }
        }

        public int LocationId
        {
            get
            {
                return this.locationId;
            }
        }

        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
        }

        public JBL PairRecord
        {
            get
            {
                JBL record = this.pairRecord;
                if (record == null)
                {
                    this.pairRecord = record = EBL.I(this.serialNumber);
                }
                if (record != null)
                {
                    if (!string.IsNullOrEmpty(record.I))
                    {
                        this.hostId = record.I;
                    }
                    if (EKN.I(this.systemBuid))
                    {
                        this.systemBuid = record.Z;
                    }
                }
                return record;
            }
            set
            {
                if (value != this.pairRecord)
                {
                    this.pairRecord = value;
                }
            }
        }

        public string HostId
        {
            get
            {
                if (string.IsNullOrEmpty(this.hostId))
                {
                    JBL record = this.PairRecord;
                    if (record != null)
                    {
                        this.hostId = record.I;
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
                if (EKN.I(this.systemBuid))
                {
                    EBL.I(out this.systemBuid);
                    if (EKN.I(this.systemBuid))
                    {
                        this.systemBuid = EBL.Z();
                        EBL.DL(this.systemBuid);
                    }
                }
                return this.systemBuid;
            }
        }

        internal object SyncRoot
        {
            get
            {
                return this.syncRoot;
            }
        }

        public POL LockdownSession
        {
            get
            {
                POL pol = new POL(this);
                pol.agh();
                return pol;
            }
        }

        public bool HasPairRecord
        {
            get
            {
                return this.PairRecord != BIL.I;
            }
        }

        public bool IsConnected
        {
            get
            {
                return this.isConnected;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            internal set
            {
                this.isEnabled = value;
            }
        }

        public event EventHandler Connected;

        public event EventHandler Disconnected;
    }
}
