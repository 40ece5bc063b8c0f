using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
    /// <summary>
    /// One contact group of a BlackBerry backup, over its record (the categories its contacts
    /// name); its members are the contacts that link to its id. Written from its callers, as
    /// 005's BackupContactGroup is.
    /// </summary>
    internal class UXW : XKQ<ContactGroupRecord>, FRP
    {
        private readonly LXW owner;
        private int position;

        public UXW(LXW owner)
            : this(owner, new ContactGroupRecord())
        {
        }

        public UXW(LXW owner, ContactGroupRecord record)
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
                foreach (RRP contact in (IEnumerable<RRP>)owner.EJ)
                {
                    if (contact.BO.Contains(NL))
                        members.Add(contact);
                }
                return members.ToArray();
            }
        }

        public XJN LL(SyncItemCompletedHandler completed, object state)
        {
            return new VJN(false, completed, state);
        }
    }
}
