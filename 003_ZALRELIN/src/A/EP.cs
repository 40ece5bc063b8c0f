namespace A {
    using System;
    using System.Collections.Generic;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class EP : DataItemList<DX, FRP>, XRP, ICollection<FRP>, IEnumerable<FRP>, System.Collections.IEnumerable, DRN, CIN, HIN, FIN {
        private GP owner;
        private FV device;
        private EIN syncState;
        /// <summary>
        /// Built only by NS and null until then, so JU(int) depends on NS having run.
        /// </summary>
        private Dictionary<int, DX> groupsById;

        internal EP(GP owner) {
            this.owner = owner;
            // GP assigns its device before constructing this list, so owner.JU already returns it
            // here.
            device = owner.JU;
        }

        public XJN I(SyncCompletedHandler callback, object state) {
            syncState = EIN.Syncing;
            return ContactRequests.QueryContactGroups(device.Client, JU, callback, state);
        }

        internal void JU(object sender, IQResponseEventArgs e) {
            if (e.State == IQResponseType.response) {
                // A successful reply replaces the whole list. A failed one keeps the old items and
                // only sets Failed.
                ListClear();
                var response = e.GetResponse<ContactGroupResponse>();
                // A reply with null items leaves the list empty but still Synced.
                if (response.items != null) {
                    foreach (var node in response.items) {
                        var group = new DX(owner, node);
                        base.ListAdd(group);
                        group.DH();
                    }
                }
                syncState = EIN.Synced;
            }
            else {
                syncState = EIN.Failed;
            }
        }

        public void NS() {
            // The index is rebuilt from the owner's group list, which is this same instance. ZP is
            // reset to 0 so YP's download can add one per membership.
            groupsById = new Dictionary<int, DX>(base.Count);
            foreach (DX group in owner.BO) {
                // With duplicate ids the first group wins; later ones are neither indexed nor
                // reset.
                if (!groupsById.ContainsKey(group.NL)) {
                    groupsById.Add(group.NL, group);
                    group.ZP = 0;
                }
            }
        }

        public DX JU(int id) {
            DX group = null;
            // An unknown id gives null rather than an exception.
            groupsById.TryGetValue(id, out group);
            return group;
        }

        #region Methods

        public FRP Z() {
            var group = new DX(owner);
            // Groups created here go through base.Add, while downloaded ones go through ListAdd.
            base.Add(group);
            return group;
        }

        public FRP Z(string name) {
            var group = new DX(owner, name);
            base.Add(group);
            return group;
        }

        FRP XRP.UQ(string name) {
            return UQ(name);
        }

        public DX UQ(string name) {
            // A linear, case-insensitive match on IB where the first match wins, e.g. "Work"
            // matches a search for "WORK".
            foreach (DX group in (IEnumerable<FRP>)this) {
                if (string.Compare(group.IB, name, true) == 0) {
                    return group;
                }
            }
            return null;
        }

        FRP XRP.UQ(int id) {
            return UQ(id);
        }

        public DX UQ(int id) {
            // A linear scan on NL, which, unlike JU(int), does not need NS to have run.
            foreach (DX group in (IEnumerable<FRP>)this) {
                if (group.NL == id) {
                    return group;
                }
            }
            return null;
        }

        public XJN LL(SyncCompletedHandler callback, object state) {
            return LL(callback, null, state);
        }

        public XJN LL(SyncCompletedHandler callback, SyncItemCompletedHandler itemCallback, object state) {
            // Running, not Syncing, marks an upload in progress.
            syncState = EIN.Running;
            YN upload = new YN(device.Client, OnUploadCompleted, callback, state);
            // Each pending change contributes its own request, built with the item callback. PL is
            // called only after all of them are queued.
            foreach (var change in base.GetChanges()) {
                upload.YV(change.JU(itemCallback, state));
            }
            upload.PL();

            return upload;
        }

        private void OnUploadCompleted(object sender, SyncCompletedEventArgs e) {
            if (e.Result == PRN.Successful) {
                syncState = EIN.Synced;
            }
            else {
                syncState = EIN.Failed;
            }
        }
        #endregion

        #region FIN Members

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

        #region XRP Members

        void XRP.RemoveAt(int index) {
            base.RemoveAt(index);
        }

        FRP XRP.this[int index] {
            get { return base[index]; }
        }
        #endregion

        #region HIN Members

        int HIN.SyncVersion {
            // This is the list's AU counter, which GP.SyncVersion adds to the other lists'
            // counters.
            get { return base.AU; }
        }

        #endregion
    }
}
