using System;
using Atlas.Utility;
using Syromex.IOSDatabase.Calendars;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// An event of a backup's calendar database, as MXO's event list (TXO) holds it; FXO makes it
    /// from an event row that 015's KDV reads. The database's times are Core Foundation
    /// timestamps. Alarms and attendees are not read (VB and OB are null).
    /// </summary>
    internal class BackupCalendarEvent : XKQ<BackupCalendarEvent.Record>, JIP
    {
        internal class Record : NKQ
        {
            public int Id;
            public string SyncId;
            public int CalendarId;
            public string CalendarName;
            public string Title;
            public string Description;
            public string Place;
            public string Url;
            public DateTime StartTime;
            public DateTime EndTime;
            public bool AllDay;
            public CalendarEventRepeatType Repeat;
            public int Interval;
            public DateTime RepeatUntilTime;
            public int RepeatCount;
            public CalendarEventStatus Status;
            public bool HasAlarm;
            public CalendarEventVisibility Visibility;
            public CalendarEventTransparency Transparency;
            public int OriginId;
            public DateTime OriginDate;
            public string AccountName;
            public string AccountType;
        }

        public BackupCalendarEvent(Record record)
            : base(record)
        {
        }

        /// <summary>
        /// A repeat without an end date keeps RepeatUntilTime at DateTime.MinValue, which is how
        /// 015's KDV writes an open repeat back.
        /// </summary>
        public BackupCalendarEvent(DBCalendarEvent row)
            : this(new Record
            {
                Id = row.ID,
                CalendarId = row.calendar_id,
                CalendarName = row.calendarName,
                Title = row.summary,
                Description = row.description,
                Place = row.Location,
                Url = row.url,
                StartTime = DateTimeHelper.CFTimeStampToDateTime(row.start_date),
                EndTime = DateTimeHelper.CFTimeStampToDateTime(row.end_date),
                AllDay = row.all_day != 0,
                Repeat = CDV.GetRepeatType(row.Frequency, row.Interval, row.specifier),
                Interval = row.Interval,
                RepeatUntilTime = row.Recurrence_End_Date > 0 ? DateTimeHelper.CFTimeStampToDateTime(row.Recurrence_End_Date) : DateTime.MinValue,
                RepeatCount = row.Recurrence_Cout,
                OriginId = row.orig_item_id,
                OriginDate = DateTimeHelper.CFTimeStampToDateTime(row.orig_date),
            })
        {
        }

        public int NL
        {
            get { return QT.Id; }
            set { QT.Id = value; }
        }

        public string JT { get { return QT.SyncId; } set { QT.SyncId = value; } }
        public string DW { get { return QT.Title; } set { QT.Title = value; } }
        public string BT { get { return QT.Description; } set { QT.Description = value; } }
        public string VT { get { return QT.Place; } set { QT.Place = value; } }
        public DateTime OT { get { return QT.StartTime; } set { QT.StartTime = value; } }
        public DateTime PT { get { return QT.EndTime; } set { QT.EndTime = value; } }
        public CalendarEventRepeatType XT { get { return QT.Repeat; } set { QT.Repeat = value; } }
        public int NT { get { return QT.Interval; } set { QT.Interval = value; } }
        public DateTime IT { get { return QT.RepeatUntilTime; } set { QT.RepeatUntilTime = value; } }
        public string RO { get { return QT.Url; } set { QT.Url = value; } }
        public int RT { get { return QT.CalendarId; } set { QT.CalendarId = value; } }
        public string MT { get { return QT.CalendarName; } set { QT.CalendarName = value; } }
        public CalendarEventStatus AT { get { return QT.Status; } set { QT.Status = value; } }
        public bool TT { get { return QT.HasAlarm; } set { QT.HasAlarm = value; } }
        public CalendarEventVisibility HT { get { return QT.Visibility; } set { QT.Visibility = value; } }
        public CalendarEventTransparency GT { get { return QT.Transparency; } set { QT.Transparency = value; } }
        public bool ZT { get { return QT.AllDay; } set { QT.AllDay = value; } }
        public string MV { get { return QT.AccountName; } set { QT.AccountName = value; } }
        public string JV { get { return QT.AccountType; } set { QT.AccountType = value; } }

        /// <summary>
        /// The time from start to end.
        /// </summary>
        public TimeSpan FN
        {
            get { return QT.EndTime - QT.StartTime; }
            set { QT.EndTime = QT.StartTime + value; }
        }

        public int YT { get { return QT.OriginId; } }
        public DateTime ET { get { return QT.OriginDate; } }
        public int KT { get { return QT.RepeatCount; } }

        public GIP VB { get { return null; } }
        public TIP OB { get { return null; } }

        /// <summary>
        /// A backup is read, never written: the update ends at once, failed.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
        {
            return new VJN(false, null, state);
        }
    }
}
