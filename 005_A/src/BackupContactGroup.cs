using System.Collections.Generic;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// One contact group of a backup file, over its record SHL (in "Groups.list"); its members
    /// are the contacts that link to its id.
    /// </summary>
    internal class BackupContactGroup : XKQ<SHL>, FRP
    {
        private RJL owner;
        private int position;

        public BackupContactGroup(RJL owner, SHL record)
            : base(record)
        {
            this.owner = owner;
        }

        public int NL
        {
            get { return QT.Id; }
            set { QT.Id = value; }
        }

        public string IB { get { return QT.Name; } set { QT.Name = value; } }
        public string HP { get { return QT.Note; } set { QT.Note = value; } }
        public string MV { get { return QT.AccountName; } set { QT.AccountName = value; } }
        public string JV { get { return QT.AccountType; } set { QT.AccountType = value; } }

        /// <summary>The group's place in a list the caller orders; not stored.</summary>
        public int ZP
        {
            get { return position; }
            set { position = value; }
        }

        public RRP[] TP
        {
            get
            {
                List<RRP> members = new List<RRP>();
                foreach (RRP contact in owner.JU.EJ)
                {
                    if (contact.BO.Contains(NL))
                        members.Add(contact);
                }
                return members.ToArray();
            }
        }

        public XJN LL(SyncItemCompletedHandler completed, object state)
        {
            SyncItemTask update = new SyncItemTask(new OMN((task, argument) => true), null, null, state, completed, this);
            update.PL();
            return update;
        }
    }
}
