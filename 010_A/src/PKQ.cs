/*
 * Base class for a list that owns change-tracked data items. Items call its internal Notify
 * methods, which wrap the item and an action or state in HKQ or AKQ arguments and raise one of
 * four events through overridable On methods; the data-changed path passes through the CX hook
 * first. Subscriptions are stored with lock-free compare-and-swap loops on private delegate
 * fields. A counter, liveConnection, rises by one each time BeforeDataChanged is raised and
 * whenever a caller asks for the next value.
 */
using System;
using System.Collections.Generic;

namespace A
{
    public abstract class PKQ
    {
        protected PKQ()
        {
        }
        /// <summary>
        /// Called by an item to take itself out of the concrete list.
        /// </summary>
        internal abstract void ListRemove(IKQ item);
        public event TKQ DataItemChanged
        {
            // Reads the field, builds a combined delegate and stores it only if the field still
            // holds what was read; otherwise it retries with the newer value, so a subscription
            // made at the same time on another thread is not lost.
            add
            {
                TKQ dataItemChangedHandler = this.DataItemChangedHandler;
                TKQ dataItemChangedHandler2;
                do
                {
                    dataItemChangedHandler2 = dataItemChangedHandler;
                    dataItemChangedHandler = System.Threading.Interlocked.CompareExchange<TKQ>(ref this.DataItemChangedHandler, (TKQ)System.Delegate.Combine(dataItemChangedHandler2, value), dataItemChangedHandler);
                }
                while (dataItemChangedHandler != dataItemChangedHandler2);
            }
            // Same retry loop, removing value; removing a handler that was never added leaves the
            // delegate unchanged.
            remove
            {
                TKQ dataItemChangedHandler = this.DataItemChangedHandler;
                TKQ dataItemChangedHandler2;
                do
                {
                    dataItemChangedHandler2 = dataItemChangedHandler;
                    dataItemChangedHandler = System.Threading.Interlocked.CompareExchange<TKQ>(ref this.DataItemChangedHandler, (TKQ)System.Delegate.Remove(dataItemChangedHandler2, value), dataItemChangedHandler);
                }
                while (dataItemChangedHandler != dataItemChangedHandler2);
            }
        }
        /// <summary>
        /// This event and the two below use the same compare-and-swap retry as DataItemChanged.
        /// </summary>
        public event TKQ DataChanged
        {
            add
            {
                TKQ dataChangedHandler = this.DataChangedHandler;
                TKQ dataChangedHandler2;
                do
                {
                    dataChangedHandler2 = dataChangedHandler;
                    dataChangedHandler = System.Threading.Interlocked.CompareExchange<TKQ>(ref this.DataChangedHandler, (TKQ)System.Delegate.Combine(dataChangedHandler2, value), dataChangedHandler);
                }
                while (dataChangedHandler != dataChangedHandler2);
            }
            remove
            {
                TKQ dataChangedHandler = this.DataChangedHandler;
                TKQ dataChangedHandler2;
                do
                {
                    dataChangedHandler2 = dataChangedHandler;
                    dataChangedHandler = System.Threading.Interlocked.CompareExchange<TKQ>(ref this.DataChangedHandler, (TKQ)System.Delegate.Remove(dataChangedHandler2, value), dataChangedHandler);
                }
                while (dataChangedHandler != dataChangedHandler2);
            }
        }
        public event JKQ BeforeDataItemChanged
        {
            add
            {
                JKQ beforeDataItemChangedHandler = this.BeforeDataItemChangedHandler;
                JKQ beforeDataItemChangedHandler2;
                do
                {
                    beforeDataItemChangedHandler2 = beforeDataItemChangedHandler;
                    beforeDataItemChangedHandler = System.Threading.Interlocked.CompareExchange<JKQ>(ref this.BeforeDataItemChangedHandler, (JKQ)System.Delegate.Combine(beforeDataItemChangedHandler2, value), beforeDataItemChangedHandler);
                }
                while (beforeDataItemChangedHandler != beforeDataItemChangedHandler2);
            }
            remove
            {
                JKQ beforeDataItemChangedHandler = this.BeforeDataItemChangedHandler;
                JKQ beforeDataItemChangedHandler2;
                do
                {
                    beforeDataItemChangedHandler2 = beforeDataItemChangedHandler;
                    beforeDataItemChangedHandler = System.Threading.Interlocked.CompareExchange<JKQ>(ref this.BeforeDataItemChangedHandler, (JKQ)System.Delegate.Remove(beforeDataItemChangedHandler2, value), beforeDataItemChangedHandler);
                }
                while (beforeDataItemChangedHandler != beforeDataItemChangedHandler2);
            }
        }

        public event JKQ BeforeDataChanged
        {
            add
            {
                JKQ beforeDataChangedHandler = this.BeforeDataChangedHandler;
                JKQ beforeDataChangedHandler2;
                do
                {
                    beforeDataChangedHandler2 = beforeDataChangedHandler;
                    beforeDataChangedHandler = System.Threading.Interlocked.CompareExchange<JKQ>(ref this.BeforeDataChangedHandler, (JKQ)System.Delegate.Combine(beforeDataChangedHandler2, value), beforeDataChangedHandler);
                }
                while (beforeDataChangedHandler != beforeDataChangedHandler2);
            }
            remove
            {
                JKQ beforeDataChangedHandler = this.BeforeDataChangedHandler;
                JKQ beforeDataChangedHandler2;
                do
                {
                    beforeDataChangedHandler2 = beforeDataChangedHandler;
                    beforeDataChangedHandler = System.Threading.Interlocked.CompareExchange<JKQ>(ref this.BeforeDataChangedHandler, (JKQ)System.Delegate.Remove(beforeDataChangedHandler2, value), beforeDataChangedHandler);
                }
                while (beforeDataChangedHandler != beforeDataChangedHandler2);
            }
        }

        /// <summary>
        /// Increments the counter by one and returns the new value, e.g. 4 becomes 5; in the
        /// default unchecked context int.MaxValue wraps to int.MinValue.
        /// </summary>
        public int NextLiveConnection()
        {
            this.liveConnection = ++this.liveConnection;
            return this.liveConnection;
        }

        /// <summary>NextLiveConnection and LiveConnection under the names 003's and 005's lists use.</summary>
        public int JU()
        {
            return this.NextLiveConnection();
        }

        public int AU
        {
            get { return this.LiveConnection; }
        }

        public int LiveConnection
        {
            get
            {
                return this.liveConnection;
            }
        }

        /// <summary>
        /// Wraps item and action in HKQ and raises DataItemChanged; XKQ calls it before it changes
        /// its data.
        /// </summary>
        internal void NotifyDataItemChanged(IKQ dataItem, MKQ dataItemAction)
        {
            HKQ e = new HKQ(dataItem, dataItemAction);
            this.OnDataItemChanged(e);
        }

        /// <summary>
        /// Counterpart sent after the item's data has changed; it goes through CX rather than
        /// straight to OnDataChanged.
        /// </summary>
        internal void NotifyDataChanged(IKQ dataItem, MKQ dataItemAction)
        {
            HKQ e = new HKQ(dataItem, dataItemAction);
            this.CX(e);
        }

        /// <summary>
        /// The list's hook for a change of one of its items (005's, 007's and 016's lists extend
        /// it): the base raises DataChanged.
        /// </summary>
        protected virtual void CX(HKQ e)
        {
            this.OnDataChanged(e);
        }

        /// <summary>
        /// Raises BeforeDataItemChanged with the state the item had; XKQ.DH sends it after
        /// accepting a change, not before.
        /// </summary>
        internal void NotifyBeforeDataItemChanged(IKQ dataItem, RKQ itemState)
        {
            AKQ e = new AKQ(dataItem, itemState);
            this.OnBeforeDataItemChanged(e);
        }
        /// <summary>
        /// Same for BeforeDataChanged; the On method also advances the counter.
        /// </summary>
        internal void NotifyBeforeDataChanged(IKQ dataItem, RKQ itemState)
        {
            AKQ e = new AKQ(dataItem, itemState);
            this.OnBeforeDataChanged(e);
        }

        /// <summary>
        /// Copies the field to a local so a handler removed on another thread between the null
        /// check and the call cannot cause a call on null.
        /// </summary>
        protected virtual void OnDataItemChanged(HKQ e)
        {
            TKQ dataItemChangedHandler = this.DataItemChangedHandler;
            if (dataItemChangedHandler != null)
            {
                dataItemChangedHandler(this, e);
            }
        }

        protected virtual void OnDataChanged(HKQ e)
        {
            TKQ dataChangedHandler = this.DataChangedHandler;
            if (dataChangedHandler != null)
            {
                dataChangedHandler(this, e);
            }
        }

        protected virtual void OnBeforeDataItemChanged(AKQ e)
        {
            JKQ beforeDataItemChangedHandler = this.BeforeDataItemChangedHandler;
            if (beforeDataItemChangedHandler != null)
            {
                beforeDataItemChangedHandler(this, e);
            }
        }

        /// <summary>
        /// The counter advances after the handlers run and even when there are none, so it moves
        /// once per raised event.
        /// </summary>
        protected virtual void OnBeforeDataChanged(AKQ e)
        {
            JKQ beforeDataChangedHandler = this.BeforeDataChangedHandler;
            if (beforeDataChangedHandler != null)
            {
                beforeDataChangedHandler(this, e);
            }
            int liveConnection = this.NextLiveConnection();
        }

        /// <summary>
        /// Backing delegates for the four events, written only through the compare-and-swap loops.
        /// </summary>
        private TKQ DataItemChangedHandler;
        private TKQ DataChangedHandler;
        private JKQ BeforeDataItemChangedHandler;
        private JKQ BeforeDataChangedHandler;

        /// <summary>
        /// Counter read by LiveConnection; starts at 0.
        /// </summary>
        protected int liveConnection;
    }
}
