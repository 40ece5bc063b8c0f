namespace A {
    using System;
    using System.Collections.Generic;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class FP : List<CRP>, NRP, ICollection<CRP>, IEnumerable<CRP>, System.Collections.IEnumerable, HIN {
        private FV device;
        private EIN syncState;
        /// <summary>
        /// Counts successful downloads, starting at 0 and rising by one for each successful JU,
        /// e.g. 2 after two loads; GP.SyncVersion adds it in.
        /// </summary>
        private int syncVersion = 0;
        internal FP(FV device) {
            this.device = device;
        }

        public XJN I(SyncCompletedHandler callback, object state) {
            syncState = EIN.Syncing;
            return ContactRequests.QueryContactAccounts(device.Client, JU, callback, state);
        }

        internal void JU(object sender, IQResponseEventArgs e) {
            if (e.State == IQResponseType.response) {
                // Clear runs before parsing, so a reply with null items leaves an empty list that
                // is still Synced.
                Clear();
                var response = e.GetResponse<ContactAccountResponse>();
                if (response.items != null) {
                    foreach (var node in response.items) {
                        var account = new LX(node);
                        base.Add(account);
                    }
                }
                syncVersion++;
                syncState = EIN.Synced;
            }
            else {
                syncState = EIN.Failed;
            }
        }

        #region NRP Members

        /// <summary>
        /// Both Z overloads throw, so no account can be created through this list, matching the
        /// ReadOnlyThirdParty value DL reports.
        /// </summary>
        public CRP Z() {
            throw new NotSupportedException();
        }

        public CRP Z(string name) {
            throw new NotSupportedException();
        }

        public CRP UQ(string name) {
            // Returns the first account whose IB equals name ignoring case, or null if none does.
            foreach (var account in this) {
                if (string.Compare(account.IB, name, true) == 0) {
                    return account;
                }
            }
            return null;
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

        public int SyncVersion {
            get { return syncVersion; }
        }

        public KIN DL {
            get { return KIN.ReadOnlyThirdParty; }
        }

        #endregion

        void NRP.RemoveAt(int index) {
            RemoveAt(index);
        }

        CRP NRP.this[int index] {
            get { return base[index]; }
        }
    }
}
