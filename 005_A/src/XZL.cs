/*
 * Holds the messages of one thread, creating new NZL items with rising local ids and counting the
 * unread ones. Its load and save hooks do nothing and report success, because SZL reads and writes
 * messages as part of the whole thread list. Clean, insert and delete changes notify the owning
 * thread through CG once the thread's WY state is Completed.
 */
using System;

namespace A
{
    internal class XZL : AAL<NZL, DTP>, EAP, System.Collections.ICollection, System.Collections.IEnumerable, DRN, CIN, HIN, FIN
    {
        IZL thread;
        int lastId;

        internal XZL(IZL thread)
        {
            this.thread = thread;
        }

        /// <summary>
        /// The base handler runs first in every case. Only Clean, Insert and Delete actions pass
        /// the filter, and the thread is told only when its WY is Completed.
        /// </summary>
        protected override void CX(HKQ change)
        {
            base.CX(change);
            MKQ action = change.I;
            if (action != MKQ.Clean && action != MKQ.Insert && action != MKQ.Delete)
            {
                return;
            }
            if (this.thread.WY == RKQ.Completed)
            {
                this.thread.CG();
            }
        }

        protected override bool SA(YMN operation, object state)
        {
            return true;
        }

        protected override bool PA(YMN operation, object state)
        {
            return true;
        }

        DTP EAP.UQ(int id)
        {
            return this.UQ(id);
        }
        public NZL UQ(int id)
        {
            foreach (NZL message in this)
            {
                if (message.NL == id)
                {
                    return message;
                }
            }
            return null;
        }
        public NZL Z()
        {
            NZL message = new NZL(this.thread);
            // Local ids go on from the highest id in the list (loaded messages keep theirs) and only
            // go up; a removed id is never reused.
            foreach (NZL one in this)
                if (one.NL > this.lastId) this.lastId = one.NL;
            message.NL = ++this.lastId;
            base.Add(message);
            return message;
        }

        /// <summary>
        /// Builds on the id given by Z() and starts the message with the current time in ZZL.I form
        /// and send state None.
        /// </summary>
        public NZL Z(LTP type, string number, string content)
        {
            NZL message = this.Z();
            message.LJ = type;
            message.CM = number;
            message.DJ = content;
            message.WJ = ZZL.I(DateTime.Now);
            message.QJ = VTP.None;
            return message;
        }

        DTP EAP.Z(LTP type, string number, string content)
        {
            return this.Z(type, number, content);
        }

        /// <summary>
        /// Counts messages whose read flag PJ is false, so five messages with two read give 3.
        /// </summary>
        public int JU
        {
            get
            {
                int num = 0;
                foreach (NZL current in this)
                {
                    if (!current.PJ)
                    {
                        num++;
                    }
                }
                return num;
            }
        }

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
            get
            {
                return base[index];
            }
        }
    }
}
