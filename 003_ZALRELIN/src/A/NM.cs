using XM = A.SmsManager;
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
    class NM : DataItemList<TM, FAP>, KAP, XTP, DRN, CIN, HIN, FIN
    {
        XM Device = null;
        EIN SyncStateValue = EIN.None;
        internal NM(XM device)
        {
            this.Device = device;
        }
        /// <summary>
        /// The threads are dropped and the state reset, so the next sync starts from nothing.
        /// </summary>
        internal void Transport_OnDisconnected()
        {
            this.SyncStateValue = EIN.None;
            ListClear();
        }
        public XJN I(SyncCompletedHandler handler, Object state)
        {
            SyncStateValue = EIN.Running;
            return SmsRequests.GetSmsThreads(this.Device.Device.Client, Call, handler, state);
        }

        /// <summary>
        /// Any response clears the list first, so an empty reply leaves no threads except the id-0
        /// one when it has messages. A non-response sets Error and keeps the current list.
        /// </summary>
        void Call(Object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                ListClear();
                TM Thread;
                SmsThreadResponse Response = e.GetResponse<SmsThreadResponse>();
                if (Response.items != null)
                {
                    // The contacts are loaded first: each thread built below names its numbers
                    // from them (TM.JU()).
                    this.Device.Device.BW.EnsureSynced();
                    foreach (SmsThreadResponse.SmsThreadNode items in Response.items)
                    {
                        Thread = new TM(this.Device, items);
                        Add(Thread);
                        Thread.DH();
                    }

                }
                // Thread id 0 with empty fields. Its messages are loaded here, with VB(-1) called
                // on the load result before Count is read, and the thread is kept only when the
                // load found messages.
                Thread = new TM(this.Device, 0, string.Empty, 0, string.Empty, string.Empty, DateTime.Now, false);
                XJN LoadResult = Thread.IG.I(null, AJ.I);
                LoadResult.VB(-1);
                if (Thread.IG.Count > 0)
                {
                    Add(Thread);
                    Thread.DH();
                }

                SyncStateValue = EIN.Completed;
            }
            else
            {
                SyncStateValue = EIN.Error;
            }
        }
        public XJN LL(SyncCompletedHandler handler, Object state)
        {
            return LL(handler, null, state);
        }
        public XJN LL(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, Object state)
        {
            // Sync state stays Sync until AsyncCallback sees success; a failed queue leaves it at
            // Sync. That Sync is the upload running (Running), which only success moves on.
            SyncStateValue = EIN.Running;
            ListSort(OnCompare);
            YN QueueObject = new YN(Device.Connection, this.AsyncCallback, handler, state);
            // Each changed thread contributes the request returned by its JU. The queue carries
            // AsyncCallback and the caller's handler.
            foreach (TM Item in GetChanges())
            {
                QueueObject.YV(Item.JU(itemHandler, state));
            }
            QueueObject.PL();
            return QueueObject;
        }
        /// <summary>
        /// Orders threads by time, oldest first, then by id. A thread whose time is
        /// DateTime.MinValue first takes the latest time among its messages and keeps it, so
        /// sorting changes WJ. Example: messages at 10:00 and 10:05 give the thread 10:05, and with
        /// no messages it stays MinValue and sorts before any dated thread.
        /// </summary>
        int OnCompare(TM left, TM right)
        {
            if (left.WJ.Equals(DateTime.MinValue))
            {
                if (left.IG != null)
                {
                    DateTime s = System.DateTime.MinValue;
                    foreach (DTP sms in left.IG)
                    {
                        if (sms.WJ > s)
                        {
                            s = sms.WJ;
                        }

                    }

                    left.WJ = s;
                }
            }

            if (right.WJ.Equals(DateTime.MinValue))
            {
                if (right.IG != null)
                {
                    DateTime s = System.DateTime.MinValue;
                    foreach (DTP sms in right.IG)
                    {
                        if (sms.WJ > s)
                        {
                            s = sms.WJ;
                        }

                    }

                    right.WJ = s;
                }
            }


            int Result = left.WJ.CompareTo(right.WJ);
            if (Result == 0)
            {
                Result = left.NL.CompareTo(right.NL);
            }
            return Result;
        }
        void AsyncCallback(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == PRN.Success)
            {
                SyncStateValue = EIN.Completed;
            }
        }

        FAP KAP.UQ(int id)
        {
            return UQ(id);
        }
        /// <summary>
        /// Linear search that returns the first thread with that id, or null.
        /// </summary>
        public TM UQ(int id)
        {
            foreach (FAP Entity in this)
            {
                TM Item = (TM)Entity;
                if (Item.NL == id)
                {

                    return Item;
                }

            }

            return null;
        }
        FAP KAP.UQ(String[] numbers)
        {
            return UQ(numbers);
        }
        /// <summary>
        /// Returns the first thread for which EKN.I accepts its MJ and the given numbers, or null.
        /// </summary>
        public TM UQ(String[] numbers)
        {
            foreach (FAP Entity in this)
            {
                TM Item = (TM)Entity;
                if (EKN.I(Item.MJ, numbers))
                {
                    return Item;
                }
            }
            return null;
        }
        /// <summary>
        /// Adding through this interface resets SyncState to None, while the public Z below leaves
        /// the state alone.
        /// </summary>
        FAP KAP.Z(int id, String[] numbers, DateTime time)
        {
            this.SyncState = EIN.None;
            TM Entity = new TM(Device, id, numbers, time);
            Add(Entity);
            return Entity;
        }
        /// <summary>
        /// Fills the other fields with empty strings, contact 0 and the current time.
        /// </summary>
        FAP KAP.Z(int id)
        {
            return Z(id, string.Empty, 0, string.Empty, string.Empty, DateTime.Now);
        }
        public TM Z(int Thread_ID, String PhoneNumber, int ContactId, String ContactName, String Preview, DateTime Time)
        {
            TM Entity = new TM(Device, Thread_ID, PhoneNumber, ContactId, ContactName, Preview, Time);
            Add(Entity);
            return Entity;
        }


        #region IDevicesVariableCollection 成员

        public UIN WL
        {
            get { return UIN.SmsThread; }

        }


        #endregion

        #region IDevicesVariableCollection 成员


        public EIN SyncState
        {
            get
            {
                return SyncStateValue;
            }
            internal set
            {
                this.SyncStateValue = value;
            }
        }

        public KIN DL
        {
            get { return KIN.PropertySummary; }
        }

        public ITP RM
        {
            get { return Device.Device.WW.JU; }
        }
        #endregion

        #region IDevicesVariableCollection 成员


        /// <summary>
        /// Marks the message count of the hub's statistics (WW.JU, a KM) unknown again, so it is
        /// read anew; LK.I was the cast proxy to KM, whose WL is settable.
        /// </summary>
        internal void AU()
        {
            ((KM)this.Device.Device.WW.JU).WL = true;
        }

        /// <summary>
        /// Statistics sync and its state are both delegated to the hub's WW.
        /// </summary>
        public XJN MM(SyncCompletedHandler handler, Object state)
        {
            return this.Device.Device.WW.I(handler, state);
        }

        public EIN JU
        {
            get
            {
                return this.Device.Device.WW.SyncState;
            }
        }

        #endregion

        #region KAP 成员

        /// <summary>
        /// The KAP members pass straight to the base list without touching SyncState.
        /// </summary>
        void KAP.Clear()
        {
            base.Clear();
        }

        bool KAP.UI(FAP item)
        {
            return base.Remove(item);
        }

        void KAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        FAP KAP.this[int index]
        {
            get { return base[index]; }
        }

        #endregion

        #region IDevicesVariableCollection 成员


        /// <summary>
        /// Reports the base list's AU value as the sync version.
        /// </summary>
        int HIN.SyncVersion
        {
            get { return base.AU; }
        }
        #endregion

    }
}
