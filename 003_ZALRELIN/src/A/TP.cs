/*
 * Represents one call-log entry and turns its local change into a phone request. Its state lives
 * in the nested AP, which is filled from a CallLogNode on download and written back into one by
 * BL(RKQ) when a request is built. JU picks add, remove or update from the entry's WY state. LL
 * sends the chosen request on the device client directly, while HP's batch upload collects the
 * same requests. GB supplies a display name, borrowing it from the matching contact when none is
 * stored.
 */
namespace A {
    using System;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal partial class TP : ZSP<TP.AP>, FIP, IKQ, NJP, WRN {
        private JP device;

        public TP(JP device) {
            this.device = device;
        }

        /// <summary>
        /// A call added on the computer (HP's FIP.Z): its number, date, duration and kind.
        /// </summary>
        public TP(JP device, string number, DateTime date, TimeSpan duration, CIP callType) {
            this.device = device;
            this.CM = number;
            this.WJ = date;
            this.FN = duration;
            this.FT = callType;
        }

        public TP(JP device, CallLogNode node) {
            this.device = device;
            // QT holds the AP state; BL copies every node field into it.
            this.QT.BL(node);
        }

        public override XJN LL(SyncItemCompletedHandler callback, object state) {
            var request = JU(callback, state);
            // A null request means nothing is sent, e.g. a deleted entry that never reached the
            // phone.
            if (null != request) {
                request.PL(this.device.Client);
            }

            return request;
        }

        public JN JU(SyncItemCompletedHandler callback, object state) {
            switch (this.WY) {
                case RKQ.Added:
                    // Only adds get a response handler, which adopts the id the phone assigns.
                    return CreateRequest(MediaAction.add, JU, callback, state);
                case RKQ.Deleted:
                    // An entry with a phone id (NL nonzero) needs a remove request. An entry with
                    // NL 0 is settled locally: DH is called, and the item callback reports a
                    // successful Delete without any request being sent.
                    if (this.NL != 0) {
                        return CreateRequest(MediaAction.remove, null, callback, state);
                    }
                    else {
                        this.DH();
                        if (null != callback) {
                            callback(this, new SyncItemCompletedEventArgs(state, this, PRN.Successful, 0, string.Empty, SRN.Delete));
                        }
                    }
                    break;
                case RKQ.Modified:
                    return CreateRequest(MediaAction.update, null, callback, state);
            }

            // Unchanged entries and local-only deletes return null.
            return null;
        }

        /// <summary>
        /// The phone's reply to an add: as the contact groups do (DX), the first record's id is
        /// adopted when it maps the add (oldid nonzero).
        /// </summary>
        private void JU(object sender, IQResponseEventArgs e) {
            if (e.State == IQResponseType.response) {
                CallLogResponse response = e.GetResponse<CallLogResponse>();
                if (response.items != null) {
                    // Only the first record is examined because the loop breaks after it. If its
                    // oldid is 0, NL keeps its current value.
                    foreach (CallLogNode node in response.items) {
                        if (node.oldid != 0) {
                            this.NL = node.id;
                            this.DH();
                        }
                        break;
                    }
                }
            }
        }

        private JN CreateRequest(MediaAction action, IQResponseEventHandler responseHandler, SyncItemCompletedHandler callback, object state) {
            // What the node carries depends on WY: a removal sends only the id, while an add or
            // update sends all fields.
            var packet = new IQPacket(IQPacketType.set, new CalllogQuery(action, this.QT.BL(this.WY)));
            return new TN(this, packet, responseHandler, callback, state);
        }

        public override string GB {
            get {
                // When no name is stored, one is looked up. With no contact id (BJ 0) the contact
                // is found by number and its id is kept in BJ; otherwise it is found by BJ. For
                // example, BJ 0 and a number matching contact 42 set BJ to 42 and store that
                // contact's ZV. A stored name skips the lookup on later reads.
                if (string.IsNullOrEmpty(base.GB)) {
                    RRP contact = null;
                    if (base.BJ == 0) {
                        contact = this.device.Device.BW.EJ.WV(base.CM);
                        if (null != contact) {
                            base.BJ = ((XJP) contact).NL;
                        }
                    }
                    if (null == contact) {
                        // This is reached with BJ 0 only when no number matched, and YP.UQ returns
                        // null for id 0, so the number CM is shown.
                        contact = this.device.Device.BW.EJ.UQ(base.BJ);
                    }
                    if (null != contact) {
                        base.GB = contact.ZV;
                    }
                }
                if (!string.IsNullOrEmpty(base.GB)) {
                    return base.GB;
                }

                return base.CM;
            }
            set { base.GB = value; }
        }

        #region Nested type: AP

        /// <summary>
        /// The entry's state (HSP: I id, a number, b time, c duration, d kind, Z contact id, f
        /// name) read from and written to the phone's call-log record.
        /// </summary>
        internal class AP : HSP {
            internal void BL(CallLogNode node) {
                this.I = node.id;
                this.a = node.number;
                // Time arrives as Unix time. Duration arrives in seconds, so 90 becomes one minute
                // and thirty seconds.
                this.b = ConvertHelper.FromUnixTime(node.time);
                this.c = TimeSpan.FromSeconds(node.duration);
                this.d = (CIP) node.type;
                this.Z = node.contactid;
                this.f = node.name;
            }

            internal CallLogNode BL(RKQ state) {
                var node = new CallLogNode();
                node.id = this.I;
                // As the contact groups' state does (DX): a removal sends the id alone.
                if (state == RKQ.Added || state == RKQ.Modified) {
                    node.number = this.a;
                    node.time = ConvertHelper.ToUnixMilliseconds(this.b);
                    // The cast drops fractional seconds, e.g. 90.7 seconds is sent as 90.
                    node.duration = (long) this.c.TotalSeconds;
                    node.type = (CallLogType) this.d;
                    node.contactid = this.Z;
                    node.name = this.f;
                }
                return node;
            }
        }

        #endregion
    }
}
