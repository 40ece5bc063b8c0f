namespace A {
    using UR = ZALRELIN.Device.Android.Connection;
    using ZALRELIN.Device;

    /// <summary>
    /// The hub's call log service (YIP), written from its callers: FV creates it for its device
    /// and releases it (JU()); its list HP of TP entries loads over the helper-app connection
    /// (Client) and reads the device's contacts (Device.BW).
    /// </summary>
    internal class JP : YIP {
        private FV device;
        private HP items;

        public JP(FV device) {
            this.device = device;
            items = new HP(this);
        }

        /// <summary>
        /// Drops the loaded entries; the hub calls it when it releases its services.
        /// </summary>
        internal void JU() {
            items.JU();
        }

        public FV Device {
            get { return device; }
        }

        public UR Client {
            get { return device.Client; }
        }

        public KIP TB {
            get { return items; }
        }

        public XJN HB(SyncCompletedHandler completed) {
            return items.I(completed, null);
        }

        public EIP TW {
            get { return EIP.None; }
        }

        public event UIP ZB;
    }
}
