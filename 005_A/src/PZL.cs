/*
 * Message manager that owns the connection and one SZL thread collection. It answers sync requests
 * either by reporting completion at once through a VJN or by handing off to the collection. The
 * message count uses the collection's load state to choose between cached statistics and a live
 * sum over threads. The change event lives in one delegate field that is updated without locks,
 * and OnChanged is how other code raises it.
 */
using System;
using System.Threading;
using ZALRELIN.Device;

namespace A
{
    #region ISyncManager interface

    internal class PZL : ZAP, PJP
    {
        #region Members

        const CAP ManagerKind = CAP.MessageManager;

        CRL connection;
        SZL messages;

        GAP changed;

        #endregion

        #region Constructors

        public PZL(CRL connection)
        {
            this.connection = connection;
            // The collection gets this manager so it can reach connection.JW to read and write
            // Messages.list.
            messages = new SZL(this);
        }
        #endregion

        #region Internal methods

        internal void Refresh()
        {
        }

        #endregion

        #region Public methods

        public DTP YR(string number, string content, LTP type, SyncCompletedHandler completed, out XJN result)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Events

        /// <summary>
        /// The handler is copied to a local first, so a concurrent remove between the null check
        /// and the call cannot leave a null to invoke.
        /// </summary>
        internal void OnChanged(YAP args)
        {
            GAP handler = changed;
            if ((object)handler != null)
            {
                handler(this, args);
            }
        }
        #endregion

        #region ISyncManager implementation

        /// <summary>
        /// Empties the thread list in memory with ListClear and reports completion at once; nothing
        /// is read here.
        /// </summary>
        public XJN SW(SyncCompletedHandler completed, object state)
        {
            messages.ListClear();
            return new VJN(true, completed, state);
        }

        public XJN XW(SJP direction, SyncCompletedHandler completed, object state)
        {
            switch (direction)
            {
                case SJP.Import:
                    return new VJN(true, completed, state);
                case SJP.Export:
                    if (messages.SyncState == EIN.Completed)
                    {
                        return new VJN(true, completed, state);
                    }
                    return messages.I(completed, state);
                case SJP.ImportAndExport:
                    return SW(completed, state);
                default:
                    throw new ArgumentOutOfRangeException("direction");
            }
        }

        public XJN NW(SJP direction, SyncCompletedHandler completed, object state)
        {
            return null;
        }
        #endregion

        #region IDataManager implementation
        public int UR
        {
            get
            {
                int count = 0;
                // After a completed load the cached count from the statistics is used; otherwise
                // per-thread message counts are summed, so threads with 3 and 2 messages give 5.
                if (messages.JU == EIN.Completed)
                {
                    count = messages.RM.Z;
                }
                else
                {
                    foreach (IZL thread in messages)
                    {
                        count += thread.IG.Count;
                    }
                }
                return count;
            }
        }

        public CRL JU
        {
            get
            {
                return connection;
            }
        }

        KAP ZAP.OG
        {
            get { return messages; }
        }

        public SZL OG
        {
            get { return messages; }
        }

        EAP ZAP.SG
        {
            get { return null; }
        }

        public CAP TW
        {
            get
            {
                return CAP.MessageManager;
            }
        }

        #endregion

        /// <summary>
        /// Lock-free add: combine the handler into a snapshot and install it only if the field
        /// still holds that snapshot. If another thread changed the field first, retry with the
        /// newer value, so two simultaneous subscribers are both kept.
        /// </summary>
        public event GAP QM
        {
            add
            {
                GAP current = this.changed;
                GAP previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref this.changed, (GAP)Delegate.Combine(previous, value), current);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                GAP current = this.changed;
                GAP previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange(ref this.changed, (GAP)Delegate.Remove(previous, value), current);
                }
                while ((object)current != (object)previous);
            }
        }
    }
    #endregion
}
