/*
 * Edit model for one calendar event. It ties the event's fields (held in PropertyID, a
 * CalendarEventSource) and its reminder and attendee lists to the IQ packets that add, update or
 * remove the event. Sync chooses a path by SyncState and returns a PacketSynchronization. That
 * object builds its packet through GetPacket, which wraps GetPacketItem's node in a
 * CalendarEventQuery with the matching action. After a successful add or update, OnSyncResponse
 * replaces temporary random ids with the server's ids and accepts changes on the event and both
 * lists. PropertyID also builds a repeat description and parses semicolon-separated recurrence
 * rules.
 */
using A;
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device.Calendar;

namespace ZALRELIN.Device.Android.Models
{
    /// <summary>
    /// 日历编辑模型。
    /// </summary>
    class CalendarEventEditorModel : DataEditor<CalendarEventEditorModel.PropertyID>, CalendarEvent, IMediaItem, CalendarEventEditor, IIQNodeObject, DataContainer, ICalendarEventID, ICalendarEventNode
    {
        /// <summary>
        /// FindModel searches this calendar's Calendars list, and SyncBegin pushes the MIME type to
        /// its BaseStore.
        /// </summary>
        private AndroidCalendar parent;
        private ReminderList reminders;
        private AttendeeList attendees;
        /// <summary>
        /// Starts as true. CopyFrom sets it to false.
        /// </summary>
        private bool needPushMimeType = true;

        /// <summary>
        /// Loads an existing event. The fields come from the node, and the child lists are built
        /// from its reminders and attendees arrays, where a null array gives an empty list.
        /// </summary>
        internal CalendarEventEditorModel(AndroidCalendar parent, CalendarEventNode ev)
        {
            this.parent = parent;
            this.Source.SetChanged(ev);
            this.reminders = new ReminderList(ev.reminders);
            this.attendees = new AttendeeList(ev.attendees);
        }

        /// <summary>
        /// A new event starts with empty child lists, a random temporary CalendarID and zero
        /// duration.
        /// </summary>
        internal CalendarEventEditorModel(AndroidCalendar parent)
        {
            this.parent = parent;
            this.reminders = new ReminderList(null);
            this.attendees = new AttendeeList(null);

            // The seeding follows the same per-call Guid scheme as the child models.
            // OnSyncResponse replaces this id once the server reports it as oldid.
            this.Source.CalendarID = new Random(Guid.NewGuid().GetHashCode()).Next();
            this.Source.Duration = TimeSpan.Zero;
        }

        /// <summary>
        /// 开始同步。
        /// </summary>
        /// <param name="callback">同步完成后的回调事件。</param>
        /// <param name="UserState">自定义用户数据。</param>
        /// <returns>同步的事件包。</returns>
        public MediaLibraryAction SyncBegin(SyncItemCompletedHandler callback, object UserState)
        {
            // Sync returns null for an unchanged event or a local-only delete. In that case no
            // MIME type is pushed and null is returned.
            MediaSynchronization Media = this.Sync(callback, UserState);
            if (Media != null) Media.PushMimeType(this.parent.BaseStore);
            return Media;
        }

        /// <summary>
        /// 开始同步。
        /// </summary>
        /// <param name="callback">同步完成后的回调事件。</param>
        /// <param name="UserState">自定义用户数据。</param>
        /// <returns>同步的事件包。</returns>
        public MediaSynchronization Sync(SyncItemCompletedHandler callback, object UserState)
        {
            // Adding and Updating send a packet whose response runs OnSyncResponse. Deleting sends
            // a packet with no response handler, unless ModelID is 0. Any other state returns
            // null.
            switch (this.SyncState)
            {
                case ModelState.Adding:
                    return Sync(OnSyncResponse, callback, UserState);
                case ModelState.Deleting:
                    // When ModelID is 0, no packet is sent. Changes are accepted locally, the
                    // callback gets an Update result with code 0, and the break leads to a null
                    // return.
                    if (this.ModelID == 0)
                    {
                        this.AcceptChanges();
                        if (callback != null) callback(this, new SyncItemCompletedEventArgs(UserState, this, MediaEventArgsAction.Update, 0, string.Empty, MediaEventArgsState.None));
                        break;
                    }
                    return this.Sync(null, callback, UserState);
                case ModelState.Updating:
                    return Sync(OnSyncResponse, callback, UserState);
            }
            return null;
        }

        /// <summary>
        /// 开始同步。
        /// </summary>
        /// <param name="PacketCallback">包回调事件。</param>
        /// <param name="callback">同步完成后的回调事件。</param>
        /// <param name="UserState">自定义用户数据。</param>
        /// <returns>同步的事件包。</returns>
        private MediaSynchronization Sync(IQResponseEventHandler PacketCallback, SyncItemCompletedHandler callback, object UserState)
        {
            // GetPacket is passed as a delegate instead of a prebuilt packet, so the packet
            // reflects the SyncState at the time it is requested.
            return new PacketSynchronization(this, new IQPacketCreator(GetPacket), PacketCallback, callback, UserState);
        }

        /// <summary>
        /// 获取IQ的包。
        /// </summary>
        /// <returns>IQ。</returns>
        private IQPacket GetPacket(IIQNodeObject item)
        {
            // The item argument is not read. The action depends only on this model's SyncState,
            // and the method returns null when no action applies.
            MediaAction Action = MediaAction.none;
            switch (this.SyncState)
            {
                case ModelState.Adding: Action = MediaAction.add; break;
                case ModelState.Deleting: Action = MediaAction.remove; break;
                case ModelState.Updating: Action = MediaAction.update; break;
            }
            if (Action != MediaAction.none)
                return new IQPacket(IQPacketType.set, new CalendarEventQuery(Action, this.GetPacketItem()));
            else
                return null;
        }

        /// <summary>
        /// 查找编辑模型。
        /// </summary>
        /// <param name="CalendarID">表项ID。</param>
        /// <returns>编辑模型。</returns>
        private CalendarEventEditorModel FindModel(int CalendarID)
        {
            // Compares CalendarID across the parent's Calendars and returns the first match. It
            // returns null when the list is null or has no match.
            CalendarEventEditorModel search = null;
            if (this.parent.Calendars != null)
            {
                foreach (CalendarEvent i in this.parent.Calendars)
                {
                    if (((CalendarEventEditor)i).CalendarID == CalendarID)
                    {
                        search = i as CalendarEventEditorModel;
                        break;
                    }
                }
            }
            return search;
        }

        /// <summary>
        /// 当接收到请求时。
        /// </summary>
        /// <param name="sender">消息对象。</param>
        /// <param name="e">事件参数。</param>
        private void OnSyncResponse(object sender, IQResponseEventArgs e)
        {
            // For any state other than response, nothing is remapped or accepted, so the changes
            // stay pending.
            if (e.State == IQResponseType.response)
            {
                CalendarEventResponse rep = e.GetResponse<CalendarEventResponse>();
                if (rep.items != null)
                {
                    foreach (CalendarEventNode i in rep.items)
                    {
                        // Response items with id 0 are skipped entirely.
                        if (i.id != 0)
                        {
                            // For example, an event sent with temporary id 123456 that comes back
                            // as id 42 with oldid 123456 has its model in Calendars set to 42.
                            // This model's CalendarID is also set to 42.
                            if (i.oldid != 0 && i.id != 0)
                            {
                                CalendarEventEditorModel editor = FindModel(i.oldid);
                                if (editor != null) editor.CalendarID = i.id;
                                this.Source.CalendarID = i.id;
                            }
                            if (i.attendees != null)
                            {
                                foreach (CalendarAttendeeNode j in i.attendees)
                                {
                                    // An attendee returned with oldid has its local model, found
                                    // by the old temporary ModelID, given the server's id.
                                    if (j.oldid != 0)
                                    {
                                        this.attendees.UpdateModelID(j.oldid).Source.ModelID = j.id;
                                    }
                                }
                            }
                        }
                    }
                }
                // Acceptance runs after every successful response, whether or not any ids were
                // remapped.
                this.reminders.AcceptChanges();
                this.attendees.AcceptChanges();
                this.AcceptChanges();
            }
        }

        /// <summary>
        /// 获取 一组值，这些值描述了执行数据更改后发送到服务器的 MediaCalendarEventNode 的版本。
        /// </summary>
        public CalendarEventNode GetPacketItem()
        {
            // The base node comes from the source for the current state. Only additions and
            // updates also carry the child lists, each limited to the entries that GetSubChanges
            // returns for that state.
            CalendarEventNode calendarEventNode = this.Source.GetNode(this, this.SyncState);
            switch (this.SyncState)
            {
                case ModelState.Updating:
                case ModelState.Adding:
                    calendarEventNode.reminders = this.reminders.GetNode(this.SyncState);
                    calendarEventNode.attendees = this.attendees.GetNode(this.SyncState);
                    // One alert is made for each reminder in the node. For example, Begin 10:00
                    // with a 15-minute reminder gives 09:45. An empty or null reminder array
                    // leaves alerts as the source set it.
                    if (calendarEventNode.reminders != null)
                    {
                        if (calendarEventNode.reminders.Length > 0)
                        {
                            List<CalendarAlertTimeNode> alertTimeList = new List<CalendarAlertTimeNode>();
                            foreach (CalendarReminderNode i in calendarEventNode.reminders)
                            {
                                DateTime dt = this.Begin;
                                dt = dt.AddMinutes(-i.minutes);
                                // Rebuilding the DateTime from its ticks with Kind Local keeps the
                                // clock time but marks it local, so the timestamp conversion
                                // treats Begin as local time whatever its original Kind.
                                long tick = new DateTime(dt.Ticks, DateTimeKind.Local).ToJavaTimestamp();
                                alertTimeList.Add(new CalendarAlertTimeNode { alarmtime = tick });
                            }
                            calendarEventNode.alerts = alertTimeList.ToArray();
                        }
                    }
                    break;
            }
            return calendarEventNode;
        }

        /// <summary>
        /// 从另一个日历事件复制数据。
        /// </summary>
        /// <param name="obj">源日历事件。</param>
        public virtual void CopyFrom(object obj)
        {
            // An object that is not a CalendarEvent is ignored. Otherwise the same object is read
            // through its editor, container and ID interfaces.
            CalendarEvent item = obj as CalendarEvent;
            if (item != null)
            {
                CalendarEventEditor editor = (CalendarEventEditor)item;
                this.Title = editor.Title;
                // When the source duration is zero, it is derived from End - Begin if both are
                // set. For example, 09:00 to 10:30 gives 1:30. If either is unset, this duration
                // is left as it was.
                if (editor.Duration == TimeSpan.Zero)
                {
                    if (editor.Begin != default(DateTime) && editor.End != default(DateTime))
                    {
                        this.Duration = editor.End - editor.Begin;
                    }
                }
                else
                {
                    this.Duration = editor.Duration;
                }
                this.Location = editor.Location;
                this.ModelID = ((DataContainer)item).ModelID;
                this.Title = editor.Title;
                this.AccountName = ((ICalendarEventID)item).AccountName;
                this.AccountType = ((ICalendarEventID)item).AccountType;
                this.Description = editor.Description;
                this.AllDay = editor.AllDay;
                this.EventTimeZone = editor.EventTimeZone;
                this.Repeat = editor.Repeat;
                this.End = editor.End;
                this.RepeatUntil = editor.RepeatUntil;
                this.Interval = editor.Interval;
                this.Recurrence = editor.Recurrence;
                this.Status = editor.Status;
                this.Begin = editor.Begin;
                this.Visibility = editor.Visibility;
                this.Availability = editor.Availability;
                this.HasAlarm = editor.HasAlarm;
                this.Organizer = editor.Organizer;
                this.Color = editor.Color;
                // A copied event is marked as not needing the MIME type push.
                this.NeedPushMimeType = false;
                this.CalendarID = editor.CalendarID;
                // Reminders are appended as new models with new random ids, and existing entries
                // stay. A negative or zero offset becomes 0, so -5 gives 0.
                if (item.Reminders != null)
                {
                    foreach (CalendarReminder reminder in item.Reminders)
                    {
                        long minutes = reminder.Minutes > 0 ? reminder.Minutes : 0;
                        this.reminders.Add(new CalendarReminderModel(minutes));
                    }
                }
                if (item.Attendees != null)
                {
                    foreach (CalendarAttendee attendee in item.Attendees)
                    {
                        // Attendees are recreated from name and email only, so each gets a new
                        // random ModelID.
                        this.attendees.Add(new CalendarAttendeeModel(attendee.Name, attendee.Email));
                    }
                }
            }
        }

        /// <summary>
        /// 获取或设置 是否需要推送mime类型。
        /// </summary>
        public bool NeedPushMimeType
        {
            get { return this.needPushMimeType; }
            set { this.needPushMimeType = value; }
        }

        /// <summary>
        /// 获取 提醒时间列表。
        /// </summary>
        public CalendarReminderList Reminders
        {
            get { return this.reminders; }
        }

        /// <summary>
        /// 获取 与会者列表。
        /// </summary>
        public CalendarAttendeeList Attendees
        {
            get { return this.attendees; }
        }

        /// <summary>
        /// 日历编辑器的属性。
        /// </summary>
        public new class PropertyID : CalendarEventSource
        {
            /// <summary>
            /// 初始化 <see cref="PropertyID"/> 类的新实例。
            /// </summary>
            public PropertyID()
                : base()
            {
            }

            private string BuildRepeatText(DateTime repeatDay, int interval, DateTime RepeatDate, EventRepeatType repeat)
            {
                // dayText stays empty when repeatDay falls on DateTime.MinValue's date, which is
                // the case for a default value.
                string dayText = (repeatDay.Date != DateTime.MinValue) ? string.Format(res.GetText(1446), repeatDay.ToString(res.GetText(1467))) : string.Empty;
                string weekText = string.Empty;
                switch (RepeatDate.DayOfWeek)
                {
                    case DayOfWeek.Monday: weekText = res.GetText(1500); break;
                    case DayOfWeek.Tuesday: weekText = res.GetText(1505); break;
                    case DayOfWeek.Wednesday: weekText = res.GetText(1510); break;
                    case DayOfWeek.Thursday: weekText = res.GetText(1515); break;
                    case DayOfWeek.Friday: weekText = res.GetText(1520); break;
                    case DayOfWeek.Saturday: weekText = res.GetText(1525); break;
                    case DayOfWeek.Sunday: weekText = res.GetText(1530); break;
                }
                string calendarText = res.GetText(1535);
                // The interval part is added only for interval > 1, and the count part only for
                // RepeatCount > 1.
                string intervalText = interval <= 1 ? string.Empty : string.Format(res.GetText(1550), interval);
                string repeatStartDateExceptText = this.RepeatCount <= 1 ? string.Empty : string.Format(res.GetText(1577), this.RepeatCount);

                switch (repeat)
                {
                    // once, and any repeat type not listed, return null.
                    case EventRepeatType.once: return null;
                    case EventRepeatType.everyDay: return string.Concat(res.GetText(1598), repeatStartDateExceptText, intervalText, dayText, calendarText);
                    case EventRepeatType.everyWorkingDay: return string.Concat(res.GetText(1621), repeatStartDateExceptText, dayText, intervalText, calendarText, res.GetText(1646));
                    case EventRepeatType.everyWeek: return string.Concat(res.GetText(1621), repeatStartDateExceptText, dayText, intervalText, calendarText, res.GetText(1689), weekText);
                    // every2Week uses a fixed text where the other cases use intervalText.
                    case EventRepeatType.every2Week: return string.Concat(res.GetText(1621), repeatStartDateExceptText, dayText, res.GetText(1704), calendarText, res.GetText(1689), weekText);
                    case EventRepeatType.everyMonthWeek:
                        // Gives the week of the month by rounding Day / 7 up. Day 15 gives 2 + 1 =
                        // 3, day 14 gives 2, and day 1 gives 1.
                        int week = RepeatDate.Day / 7 + ((RepeatDate.Day % 7 > 0) ? 1 : 0);
                        return string.Concat(res.GetText(1727), repeatStartDateExceptText, dayText, intervalText, calendarText, res.GetText(1689), week.ToString(), weekText);
                    case EventRepeatType.everyMonth: return string.Concat(res.GetText(1727), repeatStartDateExceptText, dayText, intervalText, calendarText, res.GetText(1754), RepeatDate.Day);
                    case EventRepeatType.everyYear: return string.Concat(res.GetText(1779), repeatStartDateExceptText, dayText, intervalText, calendarText, string.Format(res.GetText(1804), RepeatDate.Day, RepeatDate.Month));
                }
                return null;
            }

            /// <summary>
            /// Splits the rule on ';' into KEY=VALUE parts and reads FREQ, UNTIL, INTERVAL, BYDAY
            /// and BYMONTH by prefix. For example, "INTERVAL=2" sets rulesIntervalValue to "2". The
            /// FREQ and BYDAY values are then matched against resource strings to pick item.repeat.
            /// </summary>
            private void ParserReckoning(string Recurrence, CalendarEventNode item)
            {
                try
                {
                    // The repeat is reset before the emptiness check, so a null or empty rule
                    // yields once.
                    item.repeat = EventRepeatType.once;
                    if (string.IsNullOrEmpty(Recurrence)) return;
                    var rules = Recurrence.Split(new char[] { ';' });

                    string rulesFreq = "FREQ=";
                    string rulesInterval = "INTERVAL=";
                    string rulesByDay = "BYDAY=";
                    string rulesByMonth = "BYMONTH=";
                    string rulesUntil = "UNTIL=";
                    string rulesFreqValue = null;
                    string rulesIntervalValue = null;
                    string rulesByDayValue = null;

                    foreach (string r in rules)
                    {
                        // Each part has its own try, so a part that throws is logged and the
                        // remaining parts are still read.
                        try
                        {
                            if (r.StartsWith(rulesFreq)) rulesFreqValue = r.Substring(rulesFreq.Length);
                            else if (r.StartsWith(rulesUntil))
                            {
                                string time = r.Substring(rulesUntil.Length);
                                // A trailing Z or z is removed and the value is parsed with
                                // TryParseExact. A failed parse leaves repeatuntiltime at
                                // DateTime.MinValue. Without the Z, ParseExact throws on bad
                                // input, and the per-part catch logs it.
                                if (time.Contains("Z") || time.Contains("z"))
                                {
                                    time = time.Replace("Z", string.Empty).Replace("z", string.Empty);
                                    DateTime.TryParseExact(time, "yyyyMMdd'T'HHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out item.repeatuntiltime);
                                }
                                else
                                {
                                    item.repeatuntiltime = DateTime.ParseExact(time, "yyyyMMdd'T'HHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
                                }
                            }
                            else if (r.StartsWith(rulesInterval)) rulesIntervalValue = r.Substring(rulesInterval.Length);
                            else if (r.StartsWith(rulesByDay)) rulesByDayValue = r.Substring(rulesByDay.Length);
                            else if (r.StartsWith(rulesByMonth))
                            {
                                int repeatCount = 0;
                                // A numeric BYMONTH value goes into repeatcount, and a non-numeric
                                // one is skipped.
                                if (int.TryParse(r.Substring(rulesByMonth.Length), out repeatCount)) item.repeatcount = repeatCount;
                            }
                        }
                        catch (Exception ex)
                        {
                            DataLog.Record(string.Concat(res.GetText(1980), ex.Message), LogLevel.Error);
                        }
                    }

                    string ByMonDayValue = res.GetText(2003);
                    string ByWDayValue = res.GetText(2014);
                    string ByWInterval = res.GetText(2027);
                    string ByMonthValue = res.GetText(2042);

                    // Equals is called on the resource string, so a rule with no FREQ compares
                    // against null, matches nothing, and leaves the repeat as once.
                    if (ByMonDayValue.Equals(rulesFreqValue))
                    {
                        item.repeat = EventRepeatType.everyDay;
                    }
                    else if (ByWDayValue.Equals(rulesFreqValue))
                    {
                        string byWorkingDayValue = res.GetText(2055);
                        // When BYDAY matches the resource value, the repeat is everyWorkingDay.
                        // Otherwise INTERVAL "2" selects every2Week and anything else selects
                        // everyWeek.
                        if (byWorkingDayValue.Equals(rulesByDayValue))
                            item.repeat = EventRepeatType.everyWorkingDay;
                        else
                            item.repeat = (rulesIntervalValue == "2" ? EventRepeatType.every2Week : EventRepeatType.everyWeek);
                    }
                    else if (ByWInterval.Equals(rulesFreqValue))
                    {
                        // With no BYDAY part the repeat is everyMonth, and with one it is
                        // everyMonthWeek.
                        item.repeat = (rulesByDayValue == null ? EventRepeatType.everyMonth : EventRepeatType.everyMonthWeek);
                    }
                    else if (ByMonthValue.Equals(rulesFreqValue))
                    {
                        item.repeat = EventRepeatType.everyYear;
                    }

                    // A missing or non-numeric INTERVAL sets interval to 0 through TryParse.
                    int.TryParse(rulesIntervalValue, out item.interval);
                }
                catch (Exception ex)
                {
                    DataLog.Record("ParserReckoning() error", ex);
                }
            }
        }
    }
}
