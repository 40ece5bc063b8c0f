/*
 * Keeps calendars and calendar events as in-memory lists that are saved to and loaded from fixed
 * file names through _backup.bq.JW.FL, along with the reminder and attendee lists owned by each
 * event. Saving gathers the items' records into one list object, writes it, and accepts changes
 * only when the write succeeds. Loading clears the list, rebuilds each item from its stored
 * record, calls DH on it, and raises the list's id counter to the highest id seen, so ids handed
 * out by Z continue after the loaded ones. Each event keeps its duration, reminders and attendees
 * outside its record and copies them back in whenever QT is read.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace A
{
    #region CalendarList
    internal class WML : AAL<LML, XIP>, IIP
    {
        /// <summary>
        /// SA reads back the same name that PA writes.
        /// </summary>
        private const string CALENDAR_LIST_FILE_NAME = "Calendar.list";

        /// <summary>
        /// Supplies the bq.JW store used for both saving and loading, and is passed to each
        /// calendar created.
        /// </summary>
        DML _backup;

        /// <summary>
        /// Not reset by SA, so after a reload it holds the larger of its previous value and the
        /// highest loaded id.
        /// </summary>
        int _calendarId;

        public WML(DML backup)
        {
            _backup = backup;
        }

        protected override bool PA(YMN I, object Z)
        {
            var list = new NTL();
            list.Calendars = GetRecords<RTL>();

            // The FL result is returned unchanged, and AcceptChanges runs only after a successful
            // write, so a failed save leaves the changes unaccepted.
            bool saved = _backup.bq.JW.FL(CALENDAR_LIST_FILE_NAME, list);
            if (saved) AcceptChanges();

            return saved;
        }

        protected override bool SA(YMN I, object Z)
        {
            ListClear();

            // When FL returns null, the list stays empty and SA still returns true.
            var records = _backup.bq.JW.FL<NTL>(CALENDAR_LIST_FILE_NAME);
            if (records != null)
            {
                foreach (var record in records.Calendars)
                {
                    var c = new LML(_backup, record);
                    ListAdd(c);

                    c.DH();
                    // Loading ids 5, 2 and 7 onto a counter at 0 leaves it at 7, so Z next issues
                    // 8.
                    _calendarId = Math.Max(_calendarId, c.NL);
                }
            }

            return true;
        }

        /// <summary>
        /// Ids come from a counter that loading advances past the highest loaded id. After a load
        /// of calendars with ids 1 and 2, the first new calendar gets id 3.
        /// </summary>
        public XIP Z()
        {
            LML calendar = new LML(_backup);
            calendar.NL = ++_calendarId;

            Add(calendar);

            return calendar;
        }

        /// <summary>
        /// Linear search that returns the first calendar whose NL equals I, or null when none does.
        /// </summary>
        public XIP UQ(int I)
        {
            foreach (XIP calendar in (IEnumerable<XIP>)this)
            {
                if (calendar.NL == I)
                {
                    return calendar;
                }
            }

            return null;
        }

        void IIP.RemoveAt(int I)
        {
            RemoveAt(I);
        }

        XIP IIP.this[int I]
        {
            get
            {
                return this[I];
            }
        }
    }
    #endregion

    #region CalendarEventList
    internal class QML : AAL<BML, JIP>, RIP
    {
        private const string CALENDAR_EVENT_LIST_FILE_NAME = "CalendarEvent.list";

        DML _backup;

        /// <summary>
        /// Kept separately from the calendar counter, so calendar ids and event ids are independent
        /// sequences.
        /// </summary>
        int _eventId;

        public QML(DML backup)
        {
            _backup = backup;
        }

        protected override bool PA(YMN I, object Z)
        {
            var list = new ITL();
            list.Events = GetRecords<ATL>();

            // As with calendars, AcceptChanges runs only after FL reports that the write
            // succeeded.
            bool saved = _backup.bq.JW.FL(CALENDAR_EVENT_LIST_FILE_NAME, list);
            if (saved) AcceptChanges();

            return saved;
        }

        protected override bool SA(YMN I, object Z)
        {
            ListClear();

            // A null result leaves the list empty, and the method returns true either way.
            var records = _backup.bq.JW.FL<ITL>(CALENDAR_EVENT_LIST_FILE_NAME);
            if (records != null)
            {
                foreach (var record in records.Events)
                {
                    var c = new BML(_backup, record);
                    ListAdd(c);
                    // Here the counter is raised before DH runs on the item, whereas the calendar
                    // list raises it after.
                    _eventId = Math.Max(_eventId, c.NL);

                    c.DH();
                }
            }

            return true;
        }

        /// <summary>
        /// The event id counter is local and advanced past the ids of loaded events, so new ids do
        /// not repeat ones read from the file.
        /// </summary>
        public JIP Z()
        {
            BML calendarEvent = new BML(_backup);
            calendarEvent.NL = ++_eventId;

            Add(calendarEvent);

            return calendarEvent;
        }

        /// <summary>
        /// Returns the first event whose NL equals I, or null when none matches.
        /// </summary>
        public JIP UQ(int I)
        {
            foreach (JIP calendarEvent in (IEnumerable<JIP>)this)
            {
                if (calendarEvent.NL == I)
                {
                    return calendarEvent;
                }
            }

            return null;
        }

        void RIP.RemoveAt(int I)
        {
            base.RemoveAt(I);
        }

        JIP RIP.this[int I]
        {
            get
            {
                return this[I];
            }
        }
    }
    #endregion

    #region CalendarEvent
    /// <summary>
    /// One calendar event wrapping an ATL record, with duration, reminders and attendees kept in
    /// fields that the QT getter writes back into the record.
    /// </summary>
    internal class BML : QAL<ATL>, JIP
    {
        DML _backup;

        OML _reminders;
        SML _attendees;

        /// <summary>
        /// Held as a TimeSpan, while the record stores seconds as a double.
        /// </summary>
        TimeSpan _duration;

        public BML(DML backup)
        {
            _backup = backup;

            _reminders = new OML();
            _attendees = new SML();
        }

        /// <summary>
        /// Duration is read from seconds, so 90 becomes 1 minute 30 seconds. Reminders and
        /// attendees are copied only when the record's arrays are not null, and then the four time
        /// fields are passed through ZZL.Z.
        /// </summary>
        public BML(DML backup, ATL ce)
            : this(backup)
        {
            this.QT = ce;

            _duration = TimeSpan.FromSeconds(ce.Duration);
            if (ce.Reminders != null)
            {
                foreach (var r in ce.Reminders)
                {
                    _reminders.Add(new VML(r.Id, r.Minutes));
                }
            }

            if (ce.Attendees != null)
            {
                foreach (var a in ce.Attendees)
                {
                    _attendees.Add(new PML(a.Id, a.Name, a.Email));
                }
            }

            this.QT.StartTime = ZZL.Z(this.QT.StartTime);
            this.QT.EndTime = ZZL.Z(this.QT.EndTime);
            this.QT.OriginDate = ZZL.Z(this.QT.OriginDate);
            this.QT.RepeatUntilTime = ZZL.Z(this.QT.RepeatUntilTime);
        }

        public override ATL QT
        {
            get
            {
                // Each read overwrites Duration, Reminders and Attendees in the record from the
                // fields. Every setter below reads QT first, so each assignment also refreshes
                // those three.
                ATL record = base.QT;

                record.Duration = _duration.TotalSeconds;
                record.Reminders = _reminders.GetRecords<ATL.MTL>();
                record.Attendees = _attendees.GetRecords<ATL.JTL>();

                return record;
            }
        }

        #region JIP Members

        public string DW
        {
            get { return QT.Title; }
            set { QT.Title = value; }
        }

        public string BT
        {
            get { return QT.Description; }
            set { QT.Description = value; }
        }

        public string VT
        {
            get { return QT.Place; }
            set { QT.Place = value; }
        }

        public DateTime OT
        {
            get { return QT.StartTime; }
            set { QT.StartTime = value; }
        }

        public DateTime PT
        {
            get { return QT.EndTime; }
            set { QT.EndTime = value; }
        }

        public CalendarEventRepeatType XT
        {
            get { return QT.Repeat; }
            set { QT.Repeat = value; }
        }

        public int NT
        {
            get { return QT.Interval; }
            set { QT.Interval = value; }
        }

        public DateTime IT
        {
            get { return QT.RepeatUntilTime; }
            set { QT.RepeatUntilTime = value; }
        }

        public string RO
        {
            get { return QT.Notes; }
            set { QT.Notes = value; }
        }

        public int RT
        {
            get { return QT.CalendarId; }
            set { QT.CalendarId = value; }
        }

        public string MT
        {
            get { return QT.CalendarName; }
            set { QT.CalendarName = value; }
        }

        public string JT
        {
            get { return QT.SyncId; }
            set { QT.SyncId = value; }
        }

        public CalendarEventStatus AT
        {
            get { return QT.Status; }
            set { QT.Status = value; }
        }

        public bool TT
        {
            get { return QT.HasAlarm; }
            set { QT.HasAlarm = value; }
        }

        public CalendarEventVisibility HT
        {
            get { return QT.Visibility; }
            set { QT.Visibility = value; }
        }

        public TimeSpan FN
        {
            get { return _duration; }
            // Sets the field first, so the getter and the explicit assignment both store the same
            // seconds value.
            set
            {
                _duration = value;
                QT.Duration = _duration.TotalSeconds;
            }
        }

        public string JU
        {
            get { return QT.TimeZone; }
            set { QT.TimeZone = value; }
        }

        public bool ZT
        {
            get { return QT.AllDay; }
            set { QT.AllDay = value; }
        }

        public CalendarEventTransparency GT
        {
            get { return QT.IsTransparency; }
            set { QT.IsTransparency = value; }
        }

        public GIP VB
        {
            get { return _reminders; }
        }

        public TIP OB
        {
            get { return _attendees; }
        }

        public int YT
        {
            // Read-only here; CQ writes OriginID directly into the record.
            get { return QT.OriginID; }
        }

        public DateTime ET
        {
            get { return QT.OriginDate; }
        }

        public int NL
        {
            get { return QT.Id; }
            set { QT.Id = value; }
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

        public int KT
        {
            get { return QT.RepeatCount; }
            set { QT.RepeatCount = value; }
        }

        /// <summary>
        /// Copies every field from another event, id included. Reminders and attendees replace the
        /// existing lists, so copying twice does not duplicate them.
        /// </summary>
        public void CQ(object I)
        {
            var src = I as JIP;
            if (src != null)
            {
                QT.Id = src.NL;
                QT.CalendarId = src.RT;
                QT.CalendarName = src.MT;
                QT.Title = src.DW;
                QT.Place = src.VT;
                QT.Description = src.BT;
                QT.AllDay = src.ZT;
                QT.StartTime = src.OT;
                QT.EndTime = src.PT;
                QT.Repeat = src.XT;
                QT.RepeatUntilTime = src.IT;
                QT.AccountName = src.MV;
                QT.AccountType = src.JV;
                // Goes through FN rather than the record so that _duration and the record's
                // seconds stay in step.
                FN = src.FN;
                QT.HasAlarm = src.TT;
                QT.IsTransparency = src.GT;
                QT.Notes = src.RO;
                QT.Status = src.AT;
                QT.Visibility = src.HT;
                QT.OriginID = src.YT;
                QT.OriginDate = src.ET;
                QT.RepeatCount = src.KT;
                QT.Interval = src.NT;

                // Both source lists are taken before new ones are made, so when src is this event
                // the copy still reads the old entries. The copied entries keep their ids.
                var srcReminders = src.VB;
                var srcAttendees = src.OB;
                _reminders = new OML();
                _attendees = new SML();

                if (srcReminders != null)
                {
                    foreach (HIP m in srcReminders)
                    {
                        _reminders.Add(new VML(m.NL, m.PB));
                    }
                }

                if (srcAttendees != null)
                {
                    foreach (AIP d in srcAttendees)
                    {
                        _attendees.Add(new PML(d.NL, d.IB, d.RB));
                    }
                }
            }
        }
        #endregion

        XJN WRN.LL(ZALRELIN.Device.SyncItemCompletedHandler I, object Z)
        {
            return LL(I, Z);
        }
    }
    #endregion

    #region Reminder
    /// <summary>
    /// Reminder entry holding an id and a minute count in its record. The id has no setter and is
    /// fixed at construction.
    /// </summary>
    internal class VML : XKQ<ATL.MTL>, HIP
    {
        public VML(int id, long minute)
        {
            QT.Id = id;
            QT.Minutes = minute;
        }

        #region HIP Members

        public int NL
        {
            get { return QT.Id; }
        }

        public long PB
        {
            get { return QT.Minutes; }
            set { QT.Minutes = value; }
        }
        #endregion
    }
    #endregion

    #region ReminderList
    internal class OML : DataItemList<VML, HIP>, GIP
    {
        public OML()
        {
        }

        public HIP Z(long I)
        {
            // The id comes from Random.Next() seeded with a new Guid's hash, so it lies from 0 to
            // int.MaxValue - 1 and is not compared with existing ids.
            VML m = new VML(new Random(Guid.NewGuid().GetHashCode()).Next(), I);
            Add(m);

            return m;
        }

        /// <summary>
        /// Returns the concrete VML so the explicit GIP.UQ can hand it out as HIP, or null when no
        /// id matches.
        /// </summary>
        public VML UQ(int I)
        {
            foreach (HIP item in (IEnumerable<HIP>)this)
            {
                VML m = (VML)item;
                if (m.NL == I)
                {
                    return m;
                }
            }

            return null;
        }

        #region GIP Members

        HIP GIP.UQ(int I)
        {
            return UQ(I);
        }

        void GIP.RemoveAt(int I)
        {
            base.RemoveAt(I);
        }

        HIP GIP.this[int I]
        {
            get
            {
                return base[I];
            }
        }
        #endregion
    }
    #endregion

    #region Attendee
    /// <summary>
    /// Attendee entry with an id fixed at construction and editable name and email.
    /// </summary>
    internal class PML : XKQ<ATL.JTL>, AIP
    {
        public PML(int id, string name, string email)
        {
            QT.Id = id;
            QT.Name = name;
            QT.Email = email;
        }

        #region AIP Members

        public int NL
        {
            get { return QT.Id; }
        }

        public string IB
        {
            get { return QT.Name; }
            set { QT.Name = value; }
        }

        public string RB
        {
            get { return QT.Email; }
            set { QT.Email = value; }
        }
        #endregion
    }
    #endregion

    #region AttendeeList
    internal class SML : DataItemList<PML, AIP>, TIP
    {
        public SML()
        {
        }

        public AIP Z(string I, string Z)
        {
            PML m = new PML(new Random(Guid.NewGuid().GetHashCode()).Next(), I, Z);
            Add(m);

            return m;
        }

        /// <summary>
        /// When ids repeat, the first match in list order is returned, or null when there is no
        /// match.
        /// </summary>
        public PML UQ(int I)
        {
            foreach (AIP item in (IEnumerable<AIP>)this)
            {
                PML m = (PML)item;
                if (m.NL == I)
                {
                    return m;
                }
            }

            return null;
        }

        #region TIP Members
        AIP TIP.UQ(int I)
        {
            return UQ(I);
        }

        void TIP.RemoveAt(int I)
        {
            base.RemoveAt(I);
        }

        AIP TIP.this[int I]
        {
            get
            {
                return base[I];
            }
        }
        #endregion
    }
    #endregion
}
