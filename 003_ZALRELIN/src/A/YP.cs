namespace A {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;
    // The contact CS is the contact model Contact (Contact.cs, ContactApi.cs; RRP answered through
    // its readable members, which the calls below name).
    using CS = A.Contact;

    internal class YP : DataItemList<CS, RRP>, SRP, ICollection<RRP>, IEnumerable<RRP>, System.Collections.IEnumerable, DRN, CIN, HIN, FIN {
        private GP owner;
        private FV device;
        private EIN syncState;
        /// <summary>
        /// Static, so it is shared by every YP; it seeds the next generated id.
        /// </summary>
        private static int lastId = 0;

        internal YP(GP owner, FV device) {
            this.owner = owner;
            this.device = device;
        }

        /// <summary>
        /// Downloads only when the list is not Synced, returning that batch's VB(-1) result; a
        /// Synced list returns true at once.
        /// </summary>
        public bool JU() {
            if (syncState != EIN.Synced) {
                var sync = I(null, AJ.I);
                return sync.VB(-1);
            }
            return true;
        }

        #region Methods

        public XJN I(SyncCompletedHandler callback, object state) {
            // The default page holds 100 contacts, with no pager.
            return I(100, null, callback, state);
        }

        public XJN I(int pageSize, VJP pager, SyncCompletedHandler callback, object state) {
            syncState = EIN.Syncing;
            var packet = new IQPacket(IQPacketType.get, new ContactQuery(MediaAction.sync, pageSize));
            return this.device.Client.Query(packet, JU, pager, callback, state);
        }

        internal void JU(object sender, IQResponseEventArgs e) {
            if (e.State == IQResponseType.response) {
                // The lock is held while a page is applied: clearing, adding contacts and updating
                // group counts.
                lock (base.SyncRoot) {
                    var response = e.GetResponse<ContactResponse>();
                    var paging = response.IsPaging;
                    // Only the first page clears the list and resets group counts, since EP.NS
                    // sets each indexed ZP to 0; later pages append. For example, pages of 100,
                    // 100 and 40 contacts leave 240 items.
                    if (response.IsFirstPage) {
                        ListClear();
                        this.owner.BO.NS();
                    }
                    // A fresh list of page items is created only for paged responses. Otherwise
                    // null is passed on unchanged.
                    System.Collections.ArrayList pageItems = null;
                    if (response.items != null) {
                        if (paging) {
                            pageItems = new System.Collections.ArrayList(response.items.Length);
                        }

                        foreach (var node in response.items) {
                            var contact = new CS(this.owner, node);
                            base.ListAdd(contact);
                            if (paging) {
                                pageItems.Add(contact);
                            }
                            // Each membership whose EO matches an indexed group adds 1 to that
                            // group's ZP, and unknown group ids are skipped. For example, a
                            // contact in groups 3 and 7 adds one to each.
                            foreach (QMP membership in contact.Groups) {
                                var group = this.owner.BO.JU(membership.EO);
                                if (null != group) {
                                    group.ZP += 1;
                                }
                            }
                            contact.DH();
                        }
                    }
                    e.PageItems = pageItems;
                    // Synced is set after each successful page, not only the last one.
                    syncState = EIN.Synced;
                    base.JU();
                }
            }
            else {
                syncState = EIN.Failed;
            }
        }

        public XJN LL(SyncCompletedHandler callback, object state) {
            return LL(callback, null, state);
        }

        public XJN LL(SyncCompletedHandler callback, SyncItemCompletedHandler itemCallback, object state) {
            syncState = EIN.Running;
            var upload = new YN(device.Client, OnUploadCompleted, callback, state);
            foreach (var change in base.GetChanges()) {
                // Contacts build their requests through CreateSyncHandler, where groups and call
                // logs use JU.
                upload.YV(change.CreateSyncHandler(itemCallback, state));
            }
            upload.PL();

            return upload;
        }

        private void OnUploadCompleted(object sender, SyncCompletedEventArgs e) {
            if (e.Result == PRN.Successful) {
                // Only a successful result changes the state; otherwise it stays Running.
                syncState = EIN.Synced;
            }
        }
        #endregion

        #region FIN Members

        public RRP WV(string number) {
            // Returns the first contact with any number that CEN.WL matches against number (called
            // with false), or null if none does.
            foreach (CS contact in (IEnumerable<RRP>)this) {
                foreach (VMP phone in contact.Numbers) {
                    if (CEN.WL(phone.KO, number, false)) {
                        return contact;
                    }
                }
            }
            return null;
        }

        public string JU(string number) {
            // Uses the same search as WV but returns the contact's FullName.
            foreach (CS contact in (IEnumerable<RRP>)this) {
                foreach (VMP phone in contact.Numbers) {
                    if (CEN.WL(phone.KO, number, false)) {
                        return contact.FullName;
                    }
                }
            }
            return null;
        }
        #endregion

        #region SRP Members

        RRP SRP.UQ(int id) {
            return UQ(id);
        }

        public CS UQ(int id) {
            // Id 0 always yields null without scanning; other ids return the first contact whose
            // ID matches.
            if (0 != id) {
                foreach (CS contact in (IEnumerable<RRP>)this) {
                    if (contact.ID == id) {
                        return contact;
                    }
                }
            }
            return null;
        }

        public RRP Z() {
            var contact = new CS(owner);
            // A Random seeded with the previous id yields the next one, so ids follow a fixed
            // sequence from seed 0, shared through the static field.
            var random = new System.Random(lastId);
            lastId = random.Next();
            contact.ID = lastId;
            base.Add(contact);
            return contact;
        }

        public RRP Z(string firstValue, string secondValue, string thirdValue) {
            // Fills AV, TV and HV in that order on a contact that Z() has already added to the
            // list.
            RRP contact = this.Z();
            contact.AV = firstValue;
            contact.TV = secondValue;
            contact.HV = thirdValue;
            return contact;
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

        #region SRP Members

        void SRP.RemoveAt(int index) {
            base.RemoveAt(index);
        }

        RRP SRP.this[int index] {
            get { return base[index]; }
        }
        #endregion

        #region HIN Members

        int HIN.SyncVersion {
            get { return base.AU; }
        }

        #endregion
    }
}
