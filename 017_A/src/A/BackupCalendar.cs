using System;

namespace A
{
    /// <summary>
    /// A calendar of a backup's calendar database, as MXO's calendar list (AXO) holds it; FXO
    /// makes it from a Calendar row that 015's KDV reads.
    /// </summary>
    internal class BackupCalendar : XKQ<BackupCalendar.Record>, XIP
    {
        internal class Record : NKQ
        {
            public int Id;
            public string Title;
            public string AccountName;
            public string AccountType;
        }

        public BackupCalendar(Record record)
            : base(record)
        {
        }

        public BackupCalendar(UMP row)
            : this(new Record { Id = row.ID, Title = row.title })
        {
        }

        public int NL
        {
            get { return QT.Id; }
            set { QT.Id = value; }
        }

        public string DW
        {
            get { return QT.Title; }
            set { QT.Title = value; }
        }

        public string MV
        {
            get { return QT.AccountName; }
            set { QT.AccountName = value; }
        }

        public string JV
        {
            get { return QT.AccountType; }
            set { QT.AccountType = value; }
        }

        /// <summary>
        /// A backup is read, never written: the update ends at once, failed.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
        {
            return new VJN(false, null, state);
        }
    }
}
