using System;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// One message thread of the backup file (its record ZHL in "Messages.list"): its numbers,
    /// snippet and time, and its messages (XZL). Sending is not supported, as the manager (PZL)
    /// says; its messages are loaded with the list of threads (SZL), so loading it alone finishes
    /// at once.
    /// </summary>
    internal class IZL : XKQ<ZHL>, FAP
    {
        private PZL manager;
        private XZL messages;

        internal IZL(PZL manager, ZHL record)
            : base(record)
        {
            this.manager = manager;
            this.messages = new XZL(this);
        }

        internal IZL(PZL manager, int threadId, string[] numbers, DateTime time)
            : this(manager, new ZHL())
        {
            this.QT.Id = threadId;
            this.QT.Numbers = numbers;
            this.QT.Time = ZZL.I(time);
        }

        internal IZL(PZL manager, int threadId, string number, int messageCount, string snippet, string displayName, DateTime time)
            : this(manager, threadId, new string[] { number }, time)
        {
            this.QT.MessageCount = messageCount;
            this.QT.Snippet = snippet;
            this.QT.DisplayName = displayName;
        }

        public PZL JU
        {
            get { return this.manager; }
        }

        public int NL
        {
            get { return this.QT.Id; }
            internal set { this.QT.Id = value; }
        }

        /// <summary>The thread's numbers.</summary>
        public string[] MJ
        {
            get { return this.QT.Numbers ?? new string[0]; }
        }

        /// <summary>Unread messages of the thread.</summary>
        public int NJ
        {
            get { return this.messages.JU; }
        }

        public XZL IG
        {
            get { return this.messages; }
        }

        EAP FAP.IG
        {
            get { return this.messages; }
        }

        public bool RJ
        {
            get { return this.QT.AllRead; }
        }

        /// <summary>The name shown for the thread: its display name, else its first number.</summary>
        public string VQ
        {
            get
            {
                if (!string.IsNullOrEmpty(this.QT.DisplayName))
                    return this.QT.DisplayName;
                string[] numbers = this.MJ;
                return numbers.Length > 0 ? numbers[0] : string.Empty;
            }
        }

        /// <summary>Each number of the thread with the thread's display name.</summary>
        public BTP[] JJ
        {
            get
            {
                string[] numbers = this.MJ;
                BTP[] contacts = new BTP[numbers.Length];
                for (int i = 0; i < numbers.Length; i++)
                {
                    contacts[i].I = numbers[i];
                    contacts[i].Z = this.QT.DisplayName;
                }
                return contacts;
            }
        }

        public DTP YR(string number, string content, LTP type, SyncCompletedHandler completed, out XJN result)
        {
            return this.manager.YR(number, content, type, completed, out result);
        }

        public XJN I(SyncCompletedHandler completed, object state)
        {
            return new VJN(true, completed, state);
        }

        public XJN LL(SyncItemCompletedHandler completed, object state)
        {
            SyncItemTask update = new SyncItemTask(new OMN((task, argument) => true), null, null, state, completed, this);
            update.PL();
            return update;
        }
    }
}
