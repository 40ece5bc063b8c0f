namespace A {
    using System;
    using System.Collections.Generic;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class HP : DataItemList<TP, FIP>, KIP, BJP, ICollection<FIP>, IEnumerable<FIP>, System.Collections.IEnumerable, DRN, CIN, HIN, FIN {
        private JP device;
        private EIN syncState;

        public HP(JP device) {
            this.device = device;
        }

        #region Methods

        /// <summary>
        /// Empties the list and sets the state to None, so a later download starts from scratch.
        /// </summary>
        internal void JU() {
            syncState = EIN.None;
            base.ListClear();
        }

        public XJN I(SyncCompletedHandler callback, object state) {
            // The default page holds 50 entries, with no pager.
            return I(50, null, callback, state);
        }

        public XJN I(int pageSize, VJP pager, SyncCompletedHandler callback, object state) {
            syncState = EIN.Syncing;

            return CallLogRequests.QueryCallLogs(device.Client, pageSize, OnSyncResponse, pager, callback, state);
        }

        private void OnSyncResponse(object sender, IQResponseEventArgs e) {
            if (e.State == IQResponseType.response) {
                // Each successful reply clears the list first, so a reply with null items leaves
                // it empty.
                base.ListClear();
                var response = e.GetResponse<CallLogResponse>();
                if (response.items != null) {
                    foreach (var node in response.items) {
                        // Each entry gets the JP device so that its GB can look up contact names
                        // later.
                        var callLog = new TP(device, node);
                        base.ListAdd(callLog);
                        callLog.DH();
                    }
                }
                syncState = EIN.Synced;
            }
            else {
                syncState = EIN.Failed;
            }
        }

        public XJN LL(SyncCompletedHandler callback, object state) {
            return LL(callback, null, state);
        }

        public XJN LL(SyncCompletedHandler callback, SyncItemCompletedHandler itemCallback, object state) {
            // Running marks an upload in progress until OnUploadCompleted runs.
            syncState = EIN.Running;
            var upload = new YN(device.Client, OnUploadCompleted, callback, state);
            // TP.JU returns null when nothing needs sending (a deleted entry with no phone id),
            // and that value is still passed to YV as it is.
            foreach (var change in base.GetChanges()) {
                upload.YV(change.JU(itemCallback, state));
            }
            upload.PL();

            return upload;
        }

        private void OnUploadCompleted(object sender, SyncCompletedEventArgs e) {
            // Change the call log state.
            if (e.Result == PRN.Successful) {
                syncState = EIN.Synced;
            }
        }
        #endregion

        #region Properties

        public UIN WL {
            get { return UIN.ReadWrite; }
        }

        public EIN SyncState {
            get { return syncState; }
            internal set { syncState = value; }
        }

        public KIN DL {
            get { return KIN.Supported; }
        }
        #endregion

        #region FIP Members
        public FIP Z(string number, DateTime date, TimeSpan duration, CIP callType) {
            var callLog = new TP(device, number, date, duration, callType);
            // Local entries go through base.Add, while downloaded ones go through ListAdd.
            base.Add(callLog);
            return callLog;
        }
        #endregion

        #region KIP Members

        public TP UQ(int id) {
            // A linear scan that returns the first entry whose NL equals id, or null.
            foreach (TP callLog in (IEnumerable<FIP>)this) {
                if (callLog.NL == id) {
                    return callLog;
                }
            }
            return null;
        }

        FIP KIP.UQ(int id) {
            return this.UQ(id);
        }

        void KIP.RemoveAt(int index) {
            base.RemoveAt(index);
        }

        FIP KIP.this[int index] {
            get { return base[index]; }
        }
        #endregion

        #region HIN Members

        int HIN.SyncVersion {
            // Reports the list's AU counter as its sync version.
            get { return base.AU; }
        }

        #endregion
    }
}
