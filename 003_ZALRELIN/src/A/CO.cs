namespace A
{
    using UR = ZALRELIN.Device.Android.Connection;
    using System;
    using System.Collections.Generic;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android;
    using ZALRELIN.Device.Android.Protocols.Packets;

    /// <summary>
    /// The hub's calendar service (SIP), written from its callers: FV creates it for its device
    /// (EL) and releases it (JU()); its calendars (FQ, 019's IIP of XIP) and events (KQ, RIP of
    /// JIP, with their reminders GIP and attendees TIP) load and send over the helper-app
    /// connection with the built CalendarQuery/CalendarResponse and CalendarEventQuery/
    /// CalendarEventResponse packets. It follows the calendar store of another version
    /// (WMB/AndroidPimModels.cs, excluded): the calendars and the first page of events are read
    /// in one batch, the changes of each calendar and event are sent one request each. The list
    /// queries name the packets' namespaces (Strings' calendar_namespace and event_namespace), so
    /// here they stop where that hidden table is read.
    /// </summary>
    internal class CO : SIP
    {
        private FV device;
        private CalendarList calendars;
        private EventList events;
        private EIN syncState;

        public CO(FV device)
        {
            this.device = device;
            calendars = new CalendarList(this);
            events = new EventList(this);
        }

        /// <summary>
        /// Drops the loaded calendars and events, so the next load goes to the phone again; the
        /// hub calls it when it releases its services.
        /// </summary>
        internal void JU()
        {
            calendars.JU();
            events.JU();
            syncState = EIN.None;
        }

        public FV Device
        {
            get { return device; }
        }

        public UR Client
        {
            get { return device.Client; }
        }

        public IIP FQ
        {
            get { return calendars; }
        }

        public RIP KQ
        {
            get { return events; }
        }

        public XJN I(SyncCompletedHandler completed, object state)
        {
            // 100 events a page, as the other version reads them.
            return I(100, null, completed, state);
        }

        /// <summary>
        /// Reads the calendars and the events (in pages) in one batch; the state stays Running
        /// until the batch ends.
        /// </summary>
        public XJN I(int pageSize, VJP progress, SyncCompletedHandler completed, object state)
        {
            syncState = EIN.Running;
            YN batch = new YN(device.Client, new SyncCompletedHandler(OnSyncCompleted), completed, state);
            batch.YV(new IQPacket(IQPacketType.get, new IQQuery(Strings.GetString("calendar_namespace"))), new IQResponseEventHandler(calendars.OnListResponse), state, 3);
            batch.YV(new IQPacket(IQPacketType.get, new IQQuery(Strings.GetString("event_namespace"), pageSize)), new IQResponseEventHandler(events.OnListResponse), progress, state, 9);
            batch.PL();
            return batch;
        }

        private void OnSyncCompleted(object sender, SyncCompletedEventArgs e)
        {
            syncState = e.Result == PRN.Success ? EIN.Completed : EIN.Failed;
        }

        /// <summary>
        /// Sends every pending change, the calendars first (a new calendar's reply gives its
        /// events the phone's calendar id), then the events; this service's state is left as it
        /// is.
        /// </summary>
        public XJN LL(SyncCompletedHandler completed, object state)
        {
            YN batch = new YN(device.Client, completed, state);
            foreach (Calendar calendar in calendars.GetChanges())
            {
                batch.YV(calendar.Request(null, state));
            }
            foreach (Event item in events.GetChanges())
            {
                batch.YV(item.Request(null, state));
            }
            batch.PL();
            return batch;
        }

        public EIN SyncState
        {
            get { return syncState; }
        }

        /// <summary>
        /// Moves whenever either list changes or reloads.
        /// </summary>
        public int SyncVersion
        {
            get { return events.AU + calendars.AU; }
        }

        public KIN DL
        {
            get { return KIN.ReadWrite; }
        }

        public UIN WL
        {
            get { return UIN.ReadWrite; }
        }

        /// <summary>
        /// A random placeholder id for an item made here, until the phone's reply gives its own
        /// (as the other version's calendar store does).
        /// </summary>
        private static int NewId()
        {
            return new Random(Guid.NewGuid().GetHashCode()).Next();
        }

        /// <summary>
        /// The calendars of the phone (IIP).
        /// </summary>
        internal class CalendarList : DataItemList<Calendar, XIP>, IIP
        {
            private CO owner;
            private EIN syncState;

            internal CalendarList(CO owner)
            {
                this.owner = owner;
            }

            internal void JU()
            {
                syncState = EIN.None;
                ListClear();
            }

            public XJN I(SyncCompletedHandler completed, object state)
            {
                syncState = EIN.Running;
                return owner.Client.Query(new IQPacket(IQPacketType.get, new IQQuery(Strings.GetString("calendar_namespace"))), new IQResponseEventHandler(OnListResponse), completed, state);
            }

            /// <summary>
            /// A good reply replaces the whole list; calendars read from the phone start
            /// unchanged.
            /// </summary>
            internal void OnListResponse(object sender, IQResponseEventArgs e)
            {
                if (e.State == IQResponseType.response)
                {
                    ListClear();
                    CalendarResponse response = e.GetResponse<CalendarResponse>();
                    if (response.items != null)
                    {
                        foreach (CalendarNode node in response.items)
                        {
                            Calendar calendar = new Calendar(owner, node);
                            ListAdd(calendar);
                            calendar.DH();
                        }
                    }
                    syncState = EIN.Completed;
                }
                else
                {
                    syncState = EIN.Failed;
                }
            }

            public XJN LL(SyncCompletedHandler completed, object state)
            {
                return LL(completed, null, state);
            }

            public XJN LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state)
            {
                syncState = EIN.Running;
                YN batch = new YN(owner.Client, new SyncCompletedHandler(OnUploadCompleted), completed, state);
                foreach (Calendar calendar in GetChanges())
                {
                    batch.YV(calendar.Request(itemCompleted, state));
                }
                batch.PL();
                return batch;
            }

            /// <summary>
            /// Only success moves the state on; after a failed batch it stays Running, as the
            /// other version leaves it.
            /// </summary>
            private void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
            {
                if (e.Result == PRN.Success)
                {
                    syncState = EIN.Completed;
                }
            }

            public XIP Z()
            {
                Calendar calendar = new Calendar(owner);
                Add(calendar);
                return calendar;
            }

            public XIP UQ(int id)
            {
                foreach (Calendar calendar in ToArray())
                {
                    if (calendar.NL == id)
                    {
                        return calendar;
                    }
                }
                return null;
            }

            void IIP.RemoveAt(int index)
            {
                base.RemoveAt(index);
            }

            XIP IIP.this[int index]
            {
                get { return base[index]; }
            }

            public EIN SyncState
            {
                get { return syncState; }
            }

            public int SyncVersion
            {
                get { return base.AU; }
            }

            public KIN DL
            {
                get { return KIN.ReadWrite; }
            }

            public UIN WL
            {
                get { return UIN.ReadWrite; }
            }
        }

        /// <summary>
        /// A calendar (XIP): its id, title and account.
        /// </summary>
        internal class Calendar : XKQ<Calendar.Data>, XIP
        {
            private CO owner;

            internal Calendar(CO owner)
            {
                this.owner = owner;
                QT.Id = NewId();
            }

            internal Calendar(CO owner, CalendarNode node)
            {
                this.owner = owner;
                QT.Id = node.id;
                QT.Title = node.calendarname;
                QT.AccountName = node.accountname;
                QT.AccountType = node.accounttype;
            }

            public int NL
            {
                get { return QT.Id; }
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

            public XJN LL(SyncItemCompletedHandler completed, object state)
            {
                JN request = Request(completed, state);
                if (request != null)
                {
                    request.PL(owner.Client);
                }
                return request;
            }

            /// <summary>
            /// The request for the pending change; a removal of a calendar the phone never had
            /// (id 0) is settled here and sends nothing.
            /// </summary>
            internal JN Request(SyncItemCompletedHandler completed, object state)
            {
                switch (WY)
                {
                    case RKQ.Added:
                        return CreateRequest(MediaAction.add, new IQResponseEventHandler(OnResponse), completed, state);
                    case RKQ.Deleted:
                        if (NL != 0)
                        {
                            return CreateRequest(MediaAction.remove, null, completed, state);
                        }
                        DH();
                        if (completed != null)
                        {
                            completed(this, new SyncItemCompletedEventArgs(state, this, PRN.Success, 0, string.Empty, SRN.Delete));
                        }
                        break;
                    case RKQ.Modified:
                        return CreateRequest(MediaAction.update, new IQResponseEventHandler(OnResponse), completed, state);
                }
                return null;
            }

            private JN CreateRequest(MediaAction action, IQResponseEventHandler responseHandler, SyncItemCompletedHandler completed, object state)
            {
                IQPacket packet = new IQPacket(IQPacketType.set, new CalendarQuery(action, ToNode(WY)));
                return new TN(this, packet, responseHandler, completed, state);
            }

            /// <summary>
            /// An add or update carries the title and account, with the Exchange account type
            /// whatever the calendar holds, as the other version sends them; a removal the id
            /// alone. The owner fields repeat the account name.
            /// </summary>
            private CalendarNode ToNode(RKQ state)
            {
                CalendarNode node = new CalendarNode();
                node.id = QT.Id;
                if (state == RKQ.Added || state == RKQ.Modified)
                {
                    node.calendarname = QT.Title;
                    node.accountname = QT.AccountName;
                    node.accounttype = "com.android.exchange";
                }
                node.ca__name = node.accountname;
                node.owner__account = node.accountname;
                return node;
            }

            /// <summary>
            /// The first node of the reply maps the id sent (oldid) to the phone's id: the
            /// calendar takes it, and so do the events that named the old one.
            /// </summary>
            private void OnResponse(object sender, IQResponseEventArgs e)
            {
                if (e.State == IQResponseType.response)
                {
                    CalendarResponse response = e.GetResponse<CalendarResponse>();
                    if (response.items != null && response.items.Length > 0)
                    {
                        CalendarNode node = response.items[0];
                        if (node.id != 0 && node.oldid != 0)
                        {
                            QT.Id = node.id;
                            foreach (Event item in owner.events.ToArray())
                            {
                                if (item.RT == node.oldid)
                                {
                                    item.QT.CalendarId = node.id;
                                }
                            }
                        }
                    }
                }
            }

            internal class Data : NKQ
            {
                public int Id;
                public string Title;
                public string AccountName;
                public string AccountType;
            }
        }

        /// <summary>
        /// The events of the phone (RIP), read in pages.
        /// </summary>
        internal class EventList : DataItemList<Event, JIP>, RIP
        {
            private CO owner;
            private EIN syncState;

            internal EventList(CO owner)
            {
                this.owner = owner;
            }

            internal void JU()
            {
                syncState = EIN.None;
                ListClear();
            }

            public XJN I(SyncCompletedHandler completed, object state)
            {
                return I(100, null, completed, state);
            }

            public XJN I(int pageSize, VJP progress, SyncCompletedHandler completed, object state)
            {
                syncState = EIN.Running;
                return owner.Client.Query(new IQPacket(IQPacketType.get, new IQQuery(Strings.GetString("event_namespace"), pageSize)), new IQResponseEventHandler(OnListResponse), progress, completed, state);
            }

            /// <summary>
            /// The first page empties the list and every page adds its events, which start
            /// unchanged; only the last page marks the list loaded.
            /// </summary>
            internal void OnListResponse(object sender, IQResponseEventArgs e)
            {
                if (e.State == IQResponseType.response)
                {
                    if (e.IsFirstPage)
                    {
                        ListClear();
                    }
                    CalendarEventResponse response = e.GetResponse<CalendarEventResponse>();
                    if (response.items != null)
                    {
                        foreach (CalendarEventNode node in response.items)
                        {
                            Event item = new Event(owner, node);
                            ListAdd(item);
                            item.DH();
                        }
                    }
                    if (e.IsLastPage)
                    {
                        syncState = EIN.Completed;
                    }
                }
                else
                {
                    syncState = EIN.Failed;
                }
            }

            public XJN LL(SyncCompletedHandler completed, object state)
            {
                return LL(completed, null, state);
            }

            public XJN LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state)
            {
                syncState = EIN.Running;
                YN batch = new YN(owner.Client, new SyncCompletedHandler(OnUploadCompleted), completed, state);
                foreach (Event item in GetChanges())
                {
                    batch.YV(item.Request(itemCompleted, state));
                }
                batch.PL();
                return batch;
            }

            private void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
            {
                if (e.Result == PRN.Success)
                {
                    syncState = EIN.Completed;
                }
            }

            public JIP Z()
            {
                Event item = new Event(owner);
                Add(item);
                return item;
            }

            public JIP UQ(int id)
            {
                foreach (Event item in ToArray())
                {
                    if (item.NL == id)
                    {
                        return item;
                    }
                }
                return null;
            }

            void RIP.RemoveAt(int index)
            {
                base.RemoveAt(index);
            }

            JIP RIP.this[int index]
            {
                get { return base[index]; }
            }

            public EIN SyncState
            {
                get { return syncState; }
            }

            public int SyncVersion
            {
                get { return base.AU; }
            }

            public KIN DL
            {
                get { return KIN.ReadWrite; }
            }

            public UIN WL
            {
                get { return UIN.ReadWrite; }
            }
        }

        /// <summary>
        /// A calendar event (JIP) as the phone's event record gives it. Repetition travels only
        /// through the record's rule (rrule), which is kept and sent back as read: the packet's
        /// repeat fields are not on the wire. The notes (RO) have no field in the record and are
        /// kept here only.
        /// </summary>
        internal class Event : XKQ<Event.Data>, JIP
        {
            private CO owner;
            private ReminderList reminders;
            private AttendeeList attendees;

            internal Event(CO owner)
            {
                this.owner = owner;
                QT.Id = NewId();
                reminders = new ReminderList(this);
                attendees = new AttendeeList(this);
            }

            internal Event(CO owner, CalendarEventNode node)
            {
                this.owner = owner;
                Data data = QT;
                data.Id = node.id;
                data.SyncId = node.syncid;
                data.Title = node.name;
                data.Start = ConvertHelper.FromUnixTime(node.starttime);
                data.End = ConvertHelper.FromUnixTime(node.endtime);
                data.Place = node.place;
                data.Description = node.desc;
                data.TimeZone = node.timezone;
                data.Repeat = (CalendarEventRepeatType)node.repeat;
                data.Interval = node.interval;
                data.RepeatCount = node.repeatcount;
                data.RepeatUntil = node.repeatuntiltime;
                data.AccountName = node.accountname;
                data.AccountType = node.accounttype;
                data.CalendarId = node.calendarid;
                data.CalendarName = node.calendarname;
                data.AllDay = node.allday != 0;
                data.HasAlarm = node.hasalarm != 0;
                data.Status = (CalendarEventStatus)node.status;
                data.Visibility = (CalendarEventVisibility)node.visibility;
                data.Duration = ConvertHelper.ParseDuration(node.duration);
                data.Transparency = (CalendarEventTransparency)node.transparency;
                data.Rule = node.rrule;
                data.OriginalId = node.originalid;
                reminders = new ReminderList(this, node.reminders);
                attendees = new AttendeeList(this, node.attendees);
            }

            public XJN LL(SyncItemCompletedHandler completed, object state)
            {
                JN request = Request(completed, state);
                if (request != null)
                {
                    request.PL(owner.Client);
                }
                return request;
            }

            /// <summary>
            /// The request for the pending change; a removal of an event the phone never had (id
            /// 0) is settled here and sends nothing.
            /// </summary>
            internal JN Request(SyncItemCompletedHandler completed, object state)
            {
                switch (WY)
                {
                    case RKQ.Added:
                        return CreateRequest(MediaAction.add, new IQResponseEventHandler(OnResponse), completed, state);
                    case RKQ.Deleted:
                        if (NL != 0)
                        {
                            return CreateRequest(MediaAction.remove, null, completed, state);
                        }
                        DH();
                        if (completed != null)
                        {
                            completed(this, new SyncItemCompletedEventArgs(state, this, PRN.Success, 0, string.Empty, SRN.Delete));
                        }
                        break;
                    case RKQ.Modified:
                        return CreateRequest(MediaAction.update, new IQResponseEventHandler(OnResponse), completed, state);
                }
                return null;
            }

            /// <summary>
            /// The packet is built when the request is sent, so an event sent after a new
            /// calendar in one batch names the calendar's phone id (see Calendar.OnResponse).
            /// </summary>
            private JN CreateRequest(MediaAction action, IQResponseEventHandler responseHandler, SyncItemCompletedHandler completed, object state)
            {
                return new ItemRequest(this, delegate { return new IQPacket(IQPacketType.set, new CalendarEventQuery(action, ToNode(WY))); }, responseHandler, completed, state);
            }

            /// <summary>
            /// An add or update carries the event's fields with its changed reminders and
            /// attendees, and an alarm time for each reminder sent (the start less its minutes),
            /// as the other version's event editor builds them; a removal the id alone.
            /// </summary>
            private CalendarEventNode ToNode(RKQ state)
            {
                CalendarEventNode node = new CalendarEventNode();
                Data data = QT;
                node.id = data.Id;
                if (state == RKQ.Added || state == RKQ.Modified)
                {
                    node.syncid = data.SyncId;
                    node.name = data.Title;
                    node.starttime = ConvertHelper.ToUnixMilliseconds(data.Start);
                    node.endtime = ConvertHelper.ToUnixMilliseconds(data.End);
                    node.place = data.Place;
                    node.desc = data.Description;
                    node.timezone = data.TimeZone;
                    node.repeat = (EventRepeatType)data.Repeat;
                    node.interval = data.Interval;
                    node.repeatcount = data.RepeatCount;
                    node.repeatuntiltime = data.RepeatUntil;
                    node.accountname = data.AccountName;
                    node.accounttype = data.AccountType;
                    node.calendarid = data.CalendarId;
                    node.calendarname = data.CalendarName;
                    node.allday = data.AllDay ? 1 : 0;
                    node.hasalarm = data.HasAlarm ? 1 : 0;
                    node.status = (EventStatus)data.Status;
                    node.visibility = (int)data.Visibility;
                    node.duration = ConvertHelper.FormatDuration(data.Duration);
                    node.transparency = (int)data.Transparency;
                    node.rrule = data.Rule;
                    node.originalid = data.OriginalId;
                    node.reminders = reminders.ToNodes(state);
                    node.attendees = attendees.ToNodes(state);
                    if (node.reminders.Length > 0)
                    {
                        List<CalendarAlertTimeNode> alerts = new List<CalendarAlertTimeNode>();
                        foreach (CalendarReminderNode reminder in node.reminders)
                        {
                            CalendarAlertTimeNode alert = new CalendarAlertTimeNode();
                            alert.alarmtime = ConvertHelper.ToUnixMilliseconds(data.Start.AddMinutes(-reminder.minutes));
                            alerts.Add(alert);
                        }
                        node.alerts = alerts.ToArray();
                    }
                }
                return node;
            }

            /// <summary>
            /// The reply maps the ids sent (oldid) to the phone's: the event's own, its new
            /// reminders' and attendees'; the reminders and attendees are then accepted.
            /// </summary>
            private void OnResponse(object sender, IQResponseEventArgs e)
            {
                if (e.State == IQResponseType.response)
                {
                    CalendarEventResponse response = e.GetResponse<CalendarEventResponse>();
                    if (response.items != null)
                    {
                        foreach (CalendarEventNode node in response.items)
                        {
                            if (node.id == 0)
                            {
                                continue;
                            }
                            if (node.oldid != 0)
                            {
                                QT.Id = node.id;
                            }
                            if (node.reminders != null)
                            {
                                foreach (CalendarReminderNode sub in node.reminders)
                                {
                                    Reminder reminder = sub.oldid != 0 ? reminders.UQ(sub.oldid) : null;
                                    if (reminder != null)
                                    {
                                        reminder.QT.Id = sub.id;
                                    }
                                }
                            }
                            if (node.attendees != null)
                            {
                                foreach (CalendarAttendeeNode sub in node.attendees)
                                {
                                    Attendee attendee = sub.oldid != 0 ? attendees.UQ(sub.oldid) : null;
                                    if (attendee != null)
                                    {
                                        attendee.QT.Id = sub.id;
                                    }
                                }
                            }
                        }
                    }
                    reminders.AcceptChanges();
                    attendees.AcceptChanges();
                }
            }

            public int NL
            {
                get { return QT.Id; }
            }

            public string JT
            {
                get { return QT.SyncId; }
                set { QT.SyncId = value; }
            }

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
                get { return QT.Start; }
                set { QT.Start = value; }
            }

            public DateTime PT
            {
                get { return QT.End; }
                set { QT.End = value; }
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
                get { return QT.RepeatUntil; }
                set { QT.RepeatUntil = value; }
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
                get { return QT.Duration; }
                set { QT.Duration = value; }
            }

            public bool ZT
            {
                get { return QT.AllDay; }
                set { QT.AllDay = value; }
            }

            public CalendarEventTransparency GT
            {
                get { return QT.Transparency; }
                set { QT.Transparency = value; }
            }

            /// <summary>
            /// The id of the event this one is an exception of (the record's originalid), 0 when
            /// none or not a number.
            /// </summary>
            public int YT
            {
                get
                {
                    int id;
                    return int.TryParse(QT.OriginalId, out id) ? id : 0;
                }
            }

            /// <summary>
            /// The record gives no date of the original event: none.
            /// </summary>
            public DateTime ET
            {
                get { return DateTime.MinValue; }
            }

            public int KT
            {
                get { return QT.RepeatCount; }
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

            public GIP VB
            {
                get { return reminders; }
            }

            public TIP OB
            {
                get { return attendees; }
            }

            internal class Data : NKQ
            {
                public int Id;
                public string SyncId;
                public string Title;
                public DateTime Start;
                public DateTime End;
                public string Place;
                public string Description;
                public string Notes;
                public string TimeZone;
                public CalendarEventRepeatType Repeat;
                public int Interval;
                public int RepeatCount;
                public DateTime RepeatUntil;
                public string AccountName;
                public string AccountType;
                public int CalendarId;
                public string CalendarName;
                public bool AllDay;
                public bool HasAlarm;
                public CalendarEventStatus Status;
                public CalendarEventVisibility Visibility;
                public TimeSpan Duration;
                public CalendarEventTransparency Transparency;
                public string Rule;
                public string OriginalId;
            }
        }

        /// <summary>
        /// The reminders of an event (GIP); a change marks an unchanged event modified, so the
        /// event sends it.
        /// </summary>
        internal class ReminderList : DataItemList<Reminder, HIP>, GIP
        {
            private Event owner;

            internal ReminderList(Event owner)
            {
                this.owner = owner;
            }

            internal ReminderList(Event owner, CalendarReminderNode[] nodes)
            {
                this.owner = owner;
                if (nodes != null)
                {
                    foreach (CalendarReminderNode node in nodes)
                    {
                        Reminder reminder = new Reminder(node.id, node.minutes);
                        ListAdd(reminder);
                        reminder.DH();
                    }
                }
            }

            protected override void CX(HKQ e)
            {
                base.CX(e);
                MarkOwner(owner, e.I);
            }

            /// <summary>
            /// The nodes of the reminders to send with the event in the given state: all of them
            /// for a new event, the changed ones for a modified one.
            /// </summary>
            internal CalendarReminderNode[] ToNodes(RKQ eventState)
            {
                List<CalendarReminderNode> nodes = new List<CalendarReminderNode>();
                foreach (Reminder reminder in GetSubChanges(eventState))
                {
                    CalendarReminderNode node = new CalendarReminderNode();
                    node.id = reminder.NL;
                    node.state = ToUpdateState(reminder.WY);
                    node.minutes = reminder.PB;
                    nodes.Add(node);
                }
                return nodes.ToArray();
            }

            public HIP Z(long minutes)
            {
                Reminder reminder = new Reminder(NewId(), minutes);
                Add(reminder);
                return reminder;
            }

            public Reminder UQ(int id)
            {
                foreach (Reminder reminder in ToArray())
                {
                    if (reminder.NL == id)
                    {
                        return reminder;
                    }
                }
                return null;
            }

            HIP GIP.UQ(int id)
            {
                return UQ(id);
            }

            void GIP.RemoveAt(int index)
            {
                base.RemoveAt(index);
            }

            HIP GIP.this[int index]
            {
                get { return base[index]; }
            }
        }

        /// <summary>
        /// A reminder of an event (HIP): minutes before its start.
        /// </summary>
        internal class Reminder : XKQ<Reminder.Data>, HIP
        {
            internal Reminder(int id, long minutes)
            {
                QT.Id = id;
                QT.Minutes = minutes;
            }

            public int NL
            {
                get { return QT.Id; }
            }

            public long PB
            {
                get { return QT.Minutes; }
                set { QT.Minutes = value; }
            }

            internal class Data : NKQ
            {
                public int Id;
                public long Minutes;
            }
        }

        /// <summary>
        /// The attendees of an event (TIP); a change marks an unchanged event modified, so the
        /// event sends it.
        /// </summary>
        internal class AttendeeList : DataItemList<Attendee, AIP>, TIP
        {
            private Event owner;

            internal AttendeeList(Event owner)
            {
                this.owner = owner;
            }

            internal AttendeeList(Event owner, CalendarAttendeeNode[] nodes)
            {
                this.owner = owner;
                if (nodes != null)
                {
                    foreach (CalendarAttendeeNode node in nodes)
                    {
                        Attendee attendee = new Attendee(node.id, node.name, node.email);
                        ListAdd(attendee);
                        attendee.DH();
                    }
                }
            }

            protected override void CX(HKQ e)
            {
                base.CX(e);
                MarkOwner(owner, e.I);
            }

            internal CalendarAttendeeNode[] ToNodes(RKQ eventState)
            {
                List<CalendarAttendeeNode> nodes = new List<CalendarAttendeeNode>();
                foreach (Attendee attendee in GetSubChanges(eventState))
                {
                    CalendarAttendeeNode node = new CalendarAttendeeNode();
                    node.id = attendee.NL;
                    node.state = ToUpdateState(attendee.WY);
                    node.name = attendee.IB;
                    node.email = attendee.RB;
                    nodes.Add(node);
                }
                return nodes.ToArray();
            }

            public AIP Z(string name, string email)
            {
                Attendee attendee = new Attendee(NewId(), name, email);
                Add(attendee);
                return attendee;
            }

            public Attendee UQ(int id)
            {
                foreach (Attendee attendee in ToArray())
                {
                    if (attendee.NL == id)
                    {
                        return attendee;
                    }
                }
                return null;
            }

            AIP TIP.UQ(int id)
            {
                return UQ(id);
            }

            void TIP.RemoveAt(int index)
            {
                base.RemoveAt(index);
            }

            AIP TIP.this[int index]
            {
                get { return base[index]; }
            }
        }

        /// <summary>
        /// An attendee of an event (AIP): name and mail address.
        /// </summary>
        internal class Attendee : XKQ<Attendee.Data>, AIP
        {
            internal Attendee(int id, string name, string email)
            {
                QT.Id = id;
                QT.Name = name;
                QT.Email = email;
            }

            public int NL
            {
                get { return QT.Id; }
            }

            public string IB
            {
                get { return QT.Name; }
            }

            public string RB
            {
                get { return QT.Email; }
            }

            internal class Data : NKQ
            {
                public int Id;
                public string Name;
                public string Email;
            }
        }

        /// <summary>
        /// An item's request (TN) whose packet is built when it is sent, not when it is made, as
        /// the other version's calendar store builds its packets (its PacketBuilder).
        /// </summary>
        private class ItemRequest : TN
        {
            private Func<IQPacket> build;

            internal ItemRequest(IKQ item, Func<IQPacket> build, IQResponseEventHandler responseHandler, SyncItemCompletedHandler completed, object state)
                : base(item, null, responseHandler, completed, state)
            {
                this.build = build;
            }

            public override IQPacket XL
            {
                get { return build(); }
            }
        }

        /// <summary>
        /// A reminder or attendee added, removed or edited marks its unchanged event modified.
        /// </summary>
        private static void MarkOwner(Event owner, MKQ action)
        {
            if (action == MKQ.Created || action == MKQ.Removed || action == MKQ.Modified)
            {
                if (owner.WY == RKQ.Unchanged)
                {
                    owner.CG();
                }
            }
        }

        /// <summary>
        /// A sub-record's state on the wire: added, removed, or none (an edit).
        /// </summary>
        private static DataUpdateState ToUpdateState(RKQ state)
        {
            switch (state)
            {
                case RKQ.Added:
                    return DataUpdateState.Add;
                case RKQ.Deleted:
                    return DataUpdateState.Remove;
            }
            return DataUpdateState.None;
        }
    }
}
