using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
    /// <summary>
    /// Messages of one conversation; keeps its owner TM's count, unread count, preview and time in
    /// step.
    /// </summary>
    class RM : DataItemList<JM, DTP>, EAP, DRN, CIN, HIN, FIN
    {
        TM Thread = null;
        EIN SyncStateValue = EIN.None;
        internal RM(TM thread)
        {
            this.Thread = thread;
        }
        public XJN I(SyncCompletedHandler handler, Object state)
        {
            SyncStateValue = EIN.Running;
            // When the owner thread's flag is set, loading reads all messages (GetSmsMessages) without a thread id;
            // otherwise it loads by the thread's NL.
            if (((XKQ<TM.AM>)Thread).JU)
            {
                return SmsRequests.GetSmsMessages(Thread.Manager.Connection, Call, handler, state);
            }
            else
            {
                return SmsRequests.QueryThread(Thread.Manager.Connection, Thread.NL, Call, handler, state);
            }
        }



        void Call(Object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                // The list is rebuilt from the response; local unsynced messages are dropped.
                ListClear();
                int UnreadCount = 0;
                SmsResponse Response = e.GetResponse<SmsResponse>();
                if (Response.items != null)
                { 
                    foreach (SmsResponse.SmsNode item in Response.items)
                    {
                        JM Item = new JM(this.Thread, item);
                        // Only incoming messages that are not read count as unread; outgoing ones
                        // never do.
                        if (Item.QJ == VTP.InBox)
                        {
                            if (!Item.PJ)
                                UnreadCount += 1;
                        }
                        ListAdd(Item);
                        Item.DH();
                    }
                }
                this.Thread.XJ = Count;
                this.Thread.NJ = UnreadCount;
                // RJ on the thread is true exactly when no incoming message is unread.
                this.Thread.RJ = UnreadCount == 0;
                // Only the id-0 thread takes preview and time from its last message; real threads
                // keep what the phone reported.
                if (this.Thread.NL == 0)
                {
                    if (this.Count > 0)
                    {
                        // Takes the last item in list order, which is the newest only if the list
                        // is already time-sorted.
                        DTP sms = this[this.Count - 1];
                        this.Thread.IJ = sms.DJ;
                        this.Thread.WJ = sms.WJ;
                    }
                }
                this.Thread.DH();
                SyncStateValue = EIN.Completed;
            }
            else
            {
                SyncStateValue = EIN.Error;
            }
            // The caller's completion handler is taken from UserState and runs on both success and
            // error.
            if (e.UserState as ZALRELIN.Device.SyncCompletedHandler != null)
            {
                ((ZALRELIN.Device.SyncCompletedHandler)e.UserState)(this, e.ToSyncCompletedEventArgs(AJ.I));
            }
        }
        public XJN LL(SyncCompletedHandler handler, Object state)
        {
            return LL(handler, null, state);
        }
        public XJN LL(SyncCompletedHandler handler,
            SyncItemCompletedHandler itemHandler,
            Object state)
        {
            // The upload running (the Sync state, as NM's), until AsyncCallback sees success.
            SyncStateValue = EIN.Running;
            // Oldest first, ties by id, so messages added offline reach the phone in the order
            // they were written.
            ListSort(Call);
            YN QueueObject = new YN(Thread.Manager.Connection, this.AsyncCallback, handler, state);
            foreach (JM Item in GetChanges())
            {
                QueueObject.YV(Item.Sync(itemHandler, state));
            }
            QueueObject.PL();
            return QueueObject;
        }
        int Call(JM left, JM right)
        {
            int Result = left.WJ.CompareTo(right.WJ);
            if (Result == 0)
            {
                Result = left.NL.CompareTo(right.NL);
            }
            return Result;
        }
        void AsyncCallback(Object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == PRN.Success)
            {
                // Read before the thread is changed below, so GG and YG bracket the count and
                // preview updates only when the thread was already changed.
                Boolean IsChanged = Thread.WY == RKQ.Modified;
                if (IsChanged)
                {
                    Thread.GG();
                }
                Thread.XJ = Count;
                if (this.Thread.NL == 0)
                {
                    if (this.Count > 0)
                    {
                        DTP sms = this[this.Count - 1];
                        this.Thread.IJ = sms.DJ;
                        this.Thread.WJ = sms.WJ;
                    }
                }
                if (IsChanged)
                {
                    Thread.YG();
                    Thread.DH();
                }
                SyncStateValue = EIN.Completed;
            }
        }
        DTP EAP.UQ(int id)
        {
            return UQ(id);
        }
        /// <summary>
        /// Linear search by message id; returns null when nothing matches. Newly created messages
        /// get a local id that may repeat a later phone id.
        /// </summary>
        public JM UQ(int id)
        {
            foreach (DTP Entity in this)
            {
                JM Item = (JM)Entity;
                if (Item.NL == id)
                {

                    return Item;
                }

            }

            return null;
        }
        /// <summary>
        /// New local message marked Input with the current time; it becomes an add on the next
        /// sync.
        /// </summary>
        public JM Z(LTP SmsType, String Address, String Body)
        {
            JM Entity = new JM(this.Thread);
            Entity.LJ = SmsType;
            Entity.CM = Address;
            Entity.DJ = Body;
            Entity.WJ = DateTime.Now;
            Entity.QJ = VTP.InBox;
            Add(Entity);
            return Entity;
        }
        DTP EAP.Z(LTP SMSType, String PhoneNumber, String Preview)
        {
            return this.Z(SMSType, PhoneNumber, Preview);
        }
        #region IDevicesVariableCollection 成员

        /// <summary>
        /// Counts unread messages of every direction, unlike the loader, which counts incoming ones
        /// only.
        /// </summary>
        public int AU
        {
            get {
                int Count = 0;
                foreach (DTP Entity in this)
                {
                    if (!Entity.PJ)
                        Count += 1;
                }
                return Count; 
            }
        }

        public UIN WL
        {
            get { return UIN.Sms; }

        }


        #endregion

        #region SyncState 成员

        public EIN SyncState
        {
            get { return SyncStateValue; }
        }

        #endregion

        #region IDevicesVariableCollection 成员

        public KIN DL
        {
            get { return KIN.PropertySummary; }
        }

        #endregion

        #region EIQCollection<JM> 成员

        void EAP.Clear()
        {
            base.Clear();
        }

        bool EAP.UI(DTP item)
        {
            return base.Remove(item);
        }

        void EAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        DTP EAP.this[int index]
        {
            get { return base[index]; }
        }

        #endregion
        #region IDevicesVariableCollection 成员


        int HIN.SyncVersion
        {
            get { return base.AU; }
        }
        #endregion

    }
}
