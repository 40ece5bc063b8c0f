namespace A {
    using UR = ZALRELIN.Device.Android.Connection;
    using System;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class GP : WRP, BJP, PJP, HIN {
        private FV device;
        private YP contacts;
        private EP groups;
        private FP accounts;
        private WX extras;

        private EIN syncState;

        /// <summary>
        /// Set while a batch download runs and cleared in OnSyncCompleted; EnsureSynced reads it.
        /// </summary>
        private XJN pendingSync;

        public GP(FV device) {
            this.device = device;
            // The lists are built after device is assigned, because EP's constructor reads it back
            // through JU.
            this.accounts = new FP(device);
            this.groups = new EP(this);
            this.contacts = new YP(this, device);
            this.extras = new WX();
        }

        #region BJP Methods

        public XJN I(SyncCompletedHandler callback, object state) {
            // The default page holds 50 contacts, while YP.I on its own defaults to 100.
            return I(50, null, callback, state);
        }

        public XJN I(int pageSize, VJP pager, SyncCompletedHandler callback, object state) {
            YN v = new YN(this.device.Client, OnSyncCompleted, callback, state);

            v.YV(
                new IQPacket(IQPacketType.get, new IQQuery(IJ.I(2228))),
                this.accounts.JU, state, 3);
            v.YV(
                new IQPacket(IQPacketType.get, new IQQuery(IJ.I(2243))),
                this.groups.JU, state, 9);
            // Contacts are queued after groups. YP.JU re-indexes the groups with EP.NS and looks
            // up each membership there, so it relies on the group data already being present.
            v.YV(
                new IQPacket(IQPacketType.get, new ContactQuery(MediaAction.sync, pageSize)), this.contacts.JU, pager, state, 100);
            // State and pendingSync are set before PL. If the batch finishes inside PL,
            // OnSyncCompleted's clearing of pendingSync is therefore not overwritten afterwards.
            this.syncState = EIN.Syncing;
            this.pendingSync = v;
            v.PL();

            return v;
        }

        /// <summary>
        /// If a download is running, the pending batch is asked through VB, and a true result is
        /// returned at once. Otherwise, or when VB gives false, any state other than Synced starts
        /// a new download with state AJ.I, and that batch's VB result is returned.
        /// </summary>
        public bool EnsureSynced() {
            bool v = false;
            var x = this.pendingSync;
            if (this.syncState == EIN.Syncing) {
                if (null != x) {
                    v = x.VB();
                    if (v) {
                        return v;
                    }
                }
            }
            if (this.syncState != EIN.Synced) {
                XJN y = this.I(null, AJ.I);
                return y.VB();
            }
            return v;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resets the whole store: all four states go to None and all three lists are emptied. The
        /// next XW with option Z therefore downloads again.
        /// </summary>
        internal void uf() {
            this.syncState = EIN.None;
            this.contacts.SyncState = EIN.None;
            this.accounts.SyncState = EIN.None;
            this.groups.SyncState = EIN.None;
            this.accounts.Clear();
            this.groups.ListClear();
            this.contacts.ListClear();
        }

        private void OnSyncCompleted(object sender, SyncCompletedEventArgs e) {
            // pendingSync is cleared on success and on failure alike; EnsureSynced then falls back
            // to the state check.
            this.pendingSync = null;
            if (e.Result == PRN.Successful) {
                this.syncState = EIN.Synced;
            }
            else {
                this.syncState = EIN.Failed;
            }
        }

        /// <summary>
        /// Removes the contact and contact group data from the Android device.
        /// </summary>
        /// <param name="callback">Call back this method while the operation is Complete.</param>
        /// <param name="state">Call back user's custom data.</param>
        /// <returns>Represents the state of the asynchronous remove operation.</returns>
        public XJN SW(SyncCompletedHandler callback, object state) {
            // The batch refreshes the accounts first, then asks the phone to remove contacts and
            // then groups. Each removal reply empties the matching local list only on success.
            YN v = new YN(this.device.Client, OnRemoveCompleted, callback, state);
            v.YV(
                new IQPacket(IQPacketType.get, new IQQuery(IJ.I(2228))),
                this.accounts.JU, state);
            v.YV(new IQPacket(IQPacketType.set, new MediaIQQuery(IJ.I(2268), MediaAction.remove)), OnContactsRemoved, state);
            v.YV(
                new IQPacket(IQPacketType.set, new MediaIQQuery(IJ.I(2243), MediaAction.remove)), OnGroupsRemoved, state);
            v.PL();

            return v;
        }

        private void OnRemoveCompleted(object sender, SyncCompletedEventArgs e) {
            if (e.Result == PRN.Successful) {
                // A successful removal batch leaves the overall state Synced, as a download does.
                this.syncState = EIN.Synced;
            }
            else {
                this.syncState = EIN.Failed;
            }
        }

        /// <summary>
        /// I (keep) completes at once. Z downloads only when the lists are not yet Synced.
        /// DL (clear) wipes the contact data on the phone.
        /// </summary>
        public XJN XW(SJP option, SyncCompletedHandler callback, object state) {
            // For example, Z after uf (state None) downloads, while Z after a successful download
            // returns a VJN built with true. Any other option throws ArgumentOutOfRangeException.
            switch (option) {
                case SJP.I:
                    return new VJN(true, callback, state);
                case SJP.Z:
                    if (SyncState == EIN.Synced) {
                        return new VJN(true, callback, state);
                    }
                    else {
                        return I(callback, state);
                    }

                case SJP.DL:
                    return SW(callback, state);
                default:
                    throw new ArgumentOutOfRangeException(IJ.I(555));
            }
        }

        public XJN NW(SJP option, SyncCompletedHandler callback, object state) {
            return null;
        }

        private void OnContactsRemoved(object sender, IQResponseEventArgs e) {
            if (e.State == IQResponseType.response) {
                // Only a successful reply empties the local contacts; a failed one keeps them and
                // marks that list Failed.
                this.contacts.ListClear();
                this.contacts.SyncState = EIN.Synced;
            }
            else {
                this.contacts.SyncState = EIN.Failed;
            }
        }

        private void OnGroupsRemoved(object sender, IQResponseEventArgs e) {
            if (e.State == IQResponseType.response) {
                // The same rule applies to groups: they are emptied only on success.
                this.groups.ListClear();
                this.groups.SyncState = EIN.Synced;
            }
            else {
                this.groups.SyncState = EIN.Failed;
            }
        }
        #endregion

        #region WRP Members

        public FV JU {
            get { return this.device; }
        }

        public UR Client {
            get { return this.device.Client; }
        }

        public EIN SyncState {
            get { return this.syncState; }
        }

        public int SyncVersion {
            // The sum of FP's download count and the AU counters of groups and contacts, e.g. 2, 5
            // and 7 give 14.
            get { return this.accounts.SyncVersion + ((PKQ)this.groups).AU + ((PKQ)this.contacts).AU; }
        }

        public KIN DL {
            get { return KIN.Supported; }
        }

        public IRP FB {
            get { return IRP.DeviceStorage | IRP.CopyApp; }
        }
        #endregion

        #region PJP Members

        /// <summary>
        /// The explicit WRP members hand out the same list objects as the typed public properties.
        /// </summary>
        NRP WRP.CT {
            get { return this.accounts; }
        }

        public FP CT {
            get { return this.accounts; }
        }

        public EP BO {
            get { return this.groups; }
        }

        XRP WRP.BO {
            get { return this.groups; }
        }

        public YP EJ {
            get { return this.contacts; }
        }

        SRP WRP.EJ {
            get { return this.contacts; }
        }

        public WX UT {
            get { return this.extras; }
        }

        BRP WRP.UT {
            get { return this.extras; }
        }

        #endregion
    }
}
