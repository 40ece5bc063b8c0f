/*
 * Keeps the message threads of one manager in memory and moves them to and from the Messages.list
 * store on the manager's connection. LoadMessages reads the stored HHL tree, tallies message count
 * and attachment size into the statistics, and rebuilds IZL threads and their NZL messages through
 * FillThreads. SA repeats the rebuild without the tallies. PA walks threads, messages and
 * attachments back into an HHL and writes it. lastId is shared by the creation and load paths, so
 * new threads take ids above every loaded one, and the explicit KAP members forward to the typed
 * members or to the base list.
 */
using System;
using System.Collections.Generic;

namespace A
{
    #region MessageCollection

    internal class SZL : AAL<IZL, FAP>, KAP, XTP, System.Collections.ICollection, System.Collections.IEnumerable, DRN, CIN, HIN, FIN
    {
        private const string MessagesFile = "Messages.list";

        PZL manager;
        int lastId;
        AZL statistics;
        EIN loadState;

        FAP KAP.UQ(int threadId)
        {
            return this.UQ(threadId);
        }

        /// <summary>
        /// Linear scan that returns the first thread with that id, or null when none matches.
        /// </summary>
        public IZL UQ(int threadId)
        {
            foreach (IZL thread in this)
            {
                if (thread.NL == threadId)
                {
                    return thread;
                }
            }
            return null;
        }

        FAP KAP.UQ(string[] numbers)
        {
            return this.UQ(numbers);
        }

        /// <summary>
        /// Returns the first thread whose MJ matches the given numbers by EKN.I, or null.
        /// </summary>
        public IZL UQ(string[] numbers)
        {
            foreach (IZL thread in this)
            {
                if (EKN.I(thread.MJ, numbers))
                {
                    return thread;
                }
            }
            return null;
        }

        FAP KAP.Z(int threadId, string[] numbers, DateTime time)
        {
            IZL thread = new IZL(this.manager, threadId, numbers, time);
            // The new thread's NL is set to the next value after lastId, which keeps ids unique
            // within the collection; for example, lastId 7 gives 8.
            thread.NL = ++this.lastId;
            base.Add(thread);
            return thread;
        }

        FAP KAP.Z(int threadId)
        {
            return this.Z(threadId, string.Empty, 0, string.Empty, string.Empty, DateTime.Now);
        }

        public IZL Z(int threadId, string number, int messageCount, string snippet, string displayName, DateTime time)
        {
            IZL thread = new IZL(this.manager, threadId, number, messageCount, snippet, displayName, time);
            thread.NL = ++this.lastId;
            base.Add(thread);
            return thread;
        }

        public ITP RM
        {
            get
            {
                return this.statistics;
            }
        }

        public EIN JU
        {
            get
            {
                return this.loadState;
            }
        }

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
            get
            {
                return base[index];
            }
        }

        internal SZL(PZL manager)
        {
            this.manager = manager;
            this.statistics = new AZL();
        }

        /// <summary>
        /// Returns a completed VJN when already loaded. Otherwise it marks the load Executing,
        /// starts a YMN that runs LoadMessages through PL, and returns that operation.
        /// </summary>
        public XJN MM(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            if (this.loadState == EIN.Completed)
            {
                return new VJN(true, completed, state);
            }
            this.loadState = EIN.Executing;
            YMN operation = new YMN(new OMN(this.LoadMessages), null, completed, state);
            operation.PL();
            return operation;
        }

        /// <summary>
        /// When the store has no list, the load is still marked Completed with zero statistics and
        /// the threads are left as they were. For example, two threads with 3 and 1 messages and
        /// one 500-byte attachment give a count of 4 and a size of 500. Each thread record must
        /// carry an Items array, and messages with null Attachments add nothing.
        /// </summary>
        private bool LoadMessages(YMN operation, object state)
        {
            int messageCount = 0;
            long attachmentSize = 0L;
            HHL list = this.manager.JU.JW.FL<HHL>("Messages.list");
            if (list != null)
            {
                ZHL[] threads = list.Threads;
                for (int i = 0; i < threads.Length; i++)
                {
                    ZHL thread = threads[i];
                    messageCount += thread.Items.Length;
                    GHL[] items = thread.Items;
                    for (int j = 0; j < items.Length; j++)
                    {
                        GHL message = items[j];
                        if (message.Attachments != null)
                        {
                            YHL[] attachments = message.Attachments;
                            for (int k = 0; k < attachments.Length; k++)
                            {
                                YHL attachment = attachments[k];
                                attachmentSize += attachment.Size;
                            }
                        }
                    }
                }
                this.FillThreads(list);
                this.ep = EIN.Completed;
            }
            this.loadState = EIN.Completed;
            this.statistics.Z = messageCount;
            this.statistics.I = attachmentSize;
            this.statistics.WL = false;
            return true;
        }

        private void FillThreads(HHL list)
        {
            base.ListClear();
            if (list != null)
            {
                ZHL[] threads = list.Threads;
                for (int i = 0; i < threads.Length; i++)
                {
                    ZHL record = threads[i];
                    IZL thread = new IZL(this.manager, record);
                    // Holding lastId at the highest loaded id means threads created later by Z
                    // cannot collide with loaded ones.
                    this.lastId = Math.Max(this.lastId, thread.NL);
                    base.ListAdd(thread);
                    thread.DH();
                    GHL[] items = record.Items;
                    for (int j = 0; j < items.Length; j++)
                    {
                        GHL messageRecord = items[j];
                        NZL message = new NZL(thread, messageRecord);
                        thread.IG.ListAdd(message);
                        message.DH();
                    }
                }
            }
        }

        /// <summary>
        /// Reloads from the store and rebuilds; if nothing is stored, FillThreads still clears the
        /// list and leaves it empty.
        /// </summary>
        protected override bool SA(YMN operation, object state)
        {
            HHL list = this.manager.JU.JW.FL<HHL>("Messages.list");
            this.FillThreads(list);
            return true;
        }

        /// <summary>
        /// Thread records are gathered first. Then each thread's QT gets its message records, its
        /// message count and an all-read flag meaning NJ is 0, and each message record gets its
        /// attachment records.
        /// </summary>
        protected override bool PA(YMN operation, object state)
        {
            HHL list = new HHL();
            list.Threads = base.GetRecords<ZHL>();
            foreach (IZL thread in this)
            {
                ZHL threadRecord = thread.QT;
                threadRecord.Items = thread.IG.GetRecords<GHL>();
                foreach (NZL message in thread.IG)
                {
                    GHL messageRecord = message.QT;
                    messageRecord.Attachments = message.XG.GetRecords<YHL>();
                }
                threadRecord.MessageCount = thread.IG.Count;
                threadRecord.AllRead = (thread.NJ == 0);
            }
            // Changes are accepted only after a successful write, so a failed save keeps them
            // pending for another attempt.
            bool saved = this.manager.JU.JW.FL("Messages.list", list);
            if (saved)
            {
                base.AcceptChanges();
            }
            return saved;
        }
    }

    #endregion
}
