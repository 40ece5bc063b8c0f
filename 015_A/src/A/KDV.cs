/*
 * Reads calendars, events and reminders from an SQLite calendar database, and writes imported data
 * back into it. Import walks each source calendar and inserts it. It then inserts that calendar's
 * events, each with its recurrence, alarms, precomputed occurrences and location, and links each
 * child row to the id just returned. One SQLiteHelper is created on first use and shared by every
 * call until Dispose closes it. The version passed to the constructor chooses between the two
 * alarm queries. Insert helpers return 0 or false instead of throwing, and Import skips the
 * children of any calendar or item that failed to insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using Syromex.IOSDatabase.Calendars;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Writes calendars, events, repeat rules, alarms, locations and precomputed occurrences into
    /// the calendar database through a lazily opened SQLiteHelper.
    /// </summary>
    public class KDV : UDV, IDisposable
    {
        /// <summary>
        /// The left joins keep events that have no location, recurrence or calendar row. The
        /// aliases Location, Recurrence_End_Date, calendarName, Recurrence_Cout, weekStart and
        /// specifier match DBCalendarEvent's field names.
        /// </summary>
        private const string CalendarEventQuery = "select a.RowId as ID,a.summary,a.description,a.start_tz,a.start_date,a.end_date,a.all_day,a.calendar_id,a.url,a.birthday_id,a.hidden,a.availability, a.has_recurrences,a.has_attendees,a.priority,a.due_date,a.due_all_day,a.completion_date,a.birthday_id, a.orig_item_id,a.orig_date, b.Title as Location,c.Frequency,c.Interval,c.End_date as Recurrence_End_Date,d.title as calendarName,c.count as Recurrence_Cout,c.week_start as weekStart,c.specifier as specifier "
                                               + " from CalendarItem a left join location b on a.ROWID=b.item_owner_id left join Recurrence c on a.ROWID=c.owner_id left join Calendar d on a.calendar_id=d.ROWID";

        private const string AlarmQuery = "select ROWID as ID,Trigger_Date,Trigger_interval,Type,Owner_Id,Proximity,Disabled from Alarm";
        /// <summary>
        /// Aliases calendaritem_owner_id as Owner_Id so that both alarm queries fill the same
        /// DBCalendarReminderItem field.
        /// </summary>
        private const string ItemAlarmQuery = "select ROWID as ID,Trigger_Date,Trigger_interval,Type,calendaritem_owner_id as Owner_Id,Proximity,Disabled from Alarm";

        private const string CalendarQuery = "select a.ROWID as ID,a.Title,a.Flags,a.supported_entity_types as types,b.name as accountName,b.name as accountType from Calendar a left join Store as b on b.ROWID==a.store_id where (supported_entity_types=4 or supported_entity_types=0)";

        /// <summary>
        /// Each entry empties one table and removes that table's sqlite_sequence row, so tables
        /// declared AUTOINCREMENT hand out ids from 1 again after Clear.
        /// </summary>
        private string[] clearStatements = new[]{
            "delete from Calendar;DELETE FROM sqlite_sequence WHERE Name='Calendar'",
            "delete from CalendarItem;DELETE FROM sqlite_sequence WHERE Name='CalendarItem'",
             "delete from Recurrence;DELETE FROM sqlite_sequence WHERE Name='Recurrence'",
             "delete from Alarm;DELETE FROM sqlite_sequence WHERE Name='Alarm'",
             "delete from Location;DELETE FROM sqlite_sequence WHERE Name='Location'",
             "delete from OccurrenceCache;DELETE FROM sqlite_sequence WHERE Name='OccurrenceCache'",
             "delete from Attachment;DELETE FROM sqlite_sequence WHERE Name='Attachment'",
             "delete from Status;DELETE FROM sqlite_sequence WHERE Name='Status'",
             "delete from Property;DELETE FROM sqlite_sequence WHERE Name='Property'",
             "delete from CalendarItemIndex;DELETE FROM sqlite_sequence WHERE Name='CalendarItemIndex'",
             "delete from Store;DELETE FROM sqlite_sequence WHERE Name='Store'"};


        /// <summary>
        /// store_id is fixed at 1, as are flags, supported_entity_types, color and
        /// color_is_display. Only the title and an upper-case GUID vary from one calendar to the
        /// next.
        /// </summary>
        private const string InsertCalendarSql = "INSERT INTO Calendar(store_id,title,flags,supported_entity_types,UUID,color,color_is_display) VALUES(1,@title,0,4,@uuid,'#1BADF8',1)";

        private const string InsertLocationSql = "INSERT INTO Location(title,item_owner_id,alarm_owner_id) VALUES(@title,@item_owner_id,0)";


        /// <summary>
        /// week_start 7 and count 0 are fixed. end_date is NULL when the event's repeat has no end.
        /// </summary>
        private const string InsertRecurrenceSql = "INSERT INTO Recurrence(frequency,interval,week_start,count,end_date,owner_id,UUID) "
                            + " VALUES(@frequency,@interval,7,0,@end_date,@owner_id,@UUID)";

        private const string InsertAlarmSql = "INSERT INTO Alarm(trigger_interval,type,owner_id,external_id,UUID,proximity,disabled,location_id) "
                             + " VALUES(@trigger_interval,0,@owner_id,@UUID,@UUID,0,0,0)";

        /// <summary>
        /// location_id starts at 0 and Import sets it once the Location row exists. start_tz is
        /// NULL and entity_type is 2 for every imported item.
        /// </summary>
        private const string InsertCalendarItemSql = "INSERT INTO CalendarItem(summary,location_id,description,start_date,start_tz,end_date,all_day,calendar_id,orig_item_id,organizer_id,self_attendee_id,"
             + " status,availability,privacy_level,url,sequence_num,birthday_id,modified_properties,external_tracking_status,unique_identifier,hidden,"
             + " has_recurrences,has_attendees,UUID,entity_type,priority,due_all_day,creation_date) "
             + " values(@summary,0,@description,@start_date,null,@end_date,@all_day,@calendar_id,0,0,0,0,0,0,@url,0,0,0,0,@unique_identifier,0,"
             + " @has_recurrences,@has_attendees,@UUID,2,0,@due_all_day,@creation_date)";

        /// <summary>
        /// store_id 1 matches the store every calendar gets in InsertCalendarSql.
        /// </summary>
        private const string InsertOccurrenceSql = "INSERT INTO OccurrenceCache(day,event_id,calendar_id,store_id,occurrence_date,"
                            + "occurrence_start_date,occurrence_end_date) "
                            + " VALUES(@day,@event_id,@calendar_id,1,@occurrence_date,@occurrence_start_date,@occurrence_end_date)";

        private SQLiteHelper database;
        private string connectionString;
        private Version version;
        private Dictionary<string, string> stores;

        /// <summary>
        /// Only stores its arguments; no connection exists until Database is first read.
        /// </summary>
        public KDV(Version version, string strConnection)
        {
            this.version = version;
            connectionString = strConnection;
        }

        /// <summary>
        /// The connection is created on first use and kept until Dispose, so every call shares one
        /// SQLiteHelper.
        /// </summary>
        private SQLiteHelper Database
        {
            get
            {
                if (database == null)
                {
                    database = new SQLiteHelper(ConnectionString);
                }
                return database;
            }
        }

        private Dictionary<string, string> Stores
        {
            get
            {
                if (stores == null || stores.Count == 0)
                {
                    DataTable table = Database.ExecuteDataTable("select * from Store");
                    if (table != null)
                    {
                        stores = new Dictionary<string, string>(table.Rows.Count);
                        foreach (DataRow item in table.Rows)
                        {
                            try
                            {
                                stores.Add(item[0].ToString(), item[1].ToString());
                            }
                            catch
                            { }

                        }
                    }
                }
                return stores;
            }
        }

        public string ConnectionString
        {
            get { return connectionString; }
        }



        public Version Version
        {
            get { return version; }
        }


        /// <summary>
        /// Returns every Calendar column plus ROWID exposed as ID.
        /// </summary>
        public IList<UMP> GetCalendars()
        {
            return Database.ExecuteList<UMP>("select *,Calendar.ROWID as ID from Calendar");
        }

        public IList<LJP> GetEvents()
        {
            // Rows are read as DBCalendarEvent and each one is returned as its base type LJP
            // through ConvertAll.
            return Database.ExecuteList<DBCalendarEvent>(CalendarEventQuery).ConvertAll<LJP>(e => e);
        }

        /// <summary>
        /// From major version 8 the alarm's owner is the calendaritem_owner_id column.
        /// </summary>
        public IList<QJP> GetReminders()
        {
            return Database.ExecuteList<DBCalendarReminderItem>(version.Major >= 8 ? ItemAlarmQuery : AlarmQuery).ConvertAll<QJP>(e => e);
        }

        private DateTime AddPeriods(DateTime date, CalendarEventRepeatType repeatType, int count)
        {
            long secondsPerDay = 86400;
            DateTime result = date;
            switch (repeatType)
            {
                case CalendarEventRepeatType.Daily:
                case CalendarEventRepeatType.Working_day:
                    result = result.AddSeconds(secondsPerDay * count);
                    break;
                case CalendarEventRepeatType.Weekly:
                    result = result.AddSeconds((secondsPerDay * 7) * count);
                    break;
                case CalendarEventRepeatType.Monthly:
                    result = result.AddSeconds((secondsPerDay * 31) * count);
                    break;
                case CalendarEventRepeatType.Yearly:
                    result = result.AddSeconds((secondsPerDay * 365) * count);
                    break;
                default:
                    break;
            }
            return result;
        }

        public bool Clear()
        {
            try
            {
                // Runs every clearStatements entry through ExecuteBatch with ZLV.I. A result of 0
                // or more counts as success, and any exception gives false.
                int result = Database.ExecuteBatch(this.clearStatements, ZLV.I);
                // ExecuteDefaultLong runs after the batch, as it also does in Import's finally
                // block; its result is not used here.
                Database.ExecuteDefaultLong();
                return result >= 0 ? true : false;
            }
            catch
            {
                return false;
            }
        }


        public bool Import(IIP calendars, RIP events)
        {
            try
            {
                // Copied into a List once so that FindAll can pick out each calendar's events.
                List<JIP> allEvents = new List<JIP>(events);
                foreach (XIP calendar in calendars)
                {
                    // Events point at the source calendar's NL through RT, so that id is kept
                    // before InsertCalendar returns the new ROWID.
                    long sourceCalendarId = calendar.NL;
                    long calendarId = InsertCalendar(calendar);
                    // A failed calendar insert returns 0, and all of that calendar's events are
                    // skipped.
                    if (calendarId == 0)
                    {
                        continue;
                    }
                    // Example: a source calendar with NL 3 that gets new ROWID 1 has every event
                    // whose RT is 3 inserted with calendar_id 1.
                    List<JIP> calendarEvents = allEvents.FindAll(delegate(JIP ci)
                    {
                        return ci.RT == sourceCalendarId;
                    });
                    foreach (JIP calendarEvent in calendarEvents)
                    {
                        long itemId = InsertCalendarItem(calendarId, calendarEvent);
                        // Without an item row the child rows would have no owner, so the event is
                        // skipped.
                        if (itemId == 0)
                        {
                            continue;
                        }
                        // These helpers catch their own errors and Import ignores their true/false
                        // results, so a failed recurrence, alarm or occurrence does not stop the
                        // import.
                        InsertRecurrence(itemId, calendarEvent);
                        InsertAlarms(itemId, calendarEvent);
                        InsertOccurrences(calendarId, itemId, calendarEvent);
                        // InsertLocation runs for every item, including one whose VT is null or
                        // empty.
                        long locationId = InsertLocation(itemId, calendarEvent);
                        if (locationId > 0)
                        {
                            // Links the item to its location row, which InsertCalendarItem left at 0.
                            Database.ExecuteNonQuery("update CalendarItem set location_id=@location_id where ROWID=@item_id", new SQLiteParameter[] { new SQLiteParameter("@location_id", locationId), new SQLiteParameter("@item_id", itemId) });
                        }
                    }
                }
                // true only means no exception escaped; rows that were skipped or failed above are
                // not reported.
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return false;
            }
            finally
            {
                // ExecuteDefaultLong runs whether the import finished or threw.
                Database.ExecuteDefaultLong();
            }
        }

        private long InsertCalendar(XIP calendar)
        {

            try
            {
                SQLiteParameter title = new SQLiteParameter("@title", calendar.DW);
                SQLiteParameter uuid = new SQLiteParameter("@uuid", Guid.NewGuid().ToString().ToUpper());
                // A row count above 0 means the insert took place. The value ExecuteDefaultLong
                // returns then becomes the calendar_id that Import gives to this calendar's
                // events.
                if (Database.ExecuteNonQuery(InsertCalendarSql, new SQLiteParameter[] { title, uuid }) > 0)
                {
                    return Database.ExecuteDefaultLong();
                }
                return 0L;
            }
            catch
            {
                // Any exception becomes 0, the same value as an insert that affected no rows.
                return 0L;
            }
        }


        private long InsertCalendarItem(long calendarId, JIP calendarEvent)
        {
            try
            {

                SQLiteParameter summary = new SQLiteParameter("@summary", calendarEvent.DW);
                SQLiteParameter description = new SQLiteParameter("@description", calendarEvent.BT);
                // The start, end and creation dates all pass through GYN.PL before storage. PT
                // fills end_date and OT fills start_date.
                SQLiteParameter endDate = new SQLiteParameter("@end_date", GYN.PL(calendarEvent.PT));
                SQLiteParameter allDay = new SQLiteParameter("@all_day", calendarEvent.ZT ? 1 : 0);
                SQLiteParameter calendar = new SQLiteParameter("@calendar_id", calendarId);
                SQLiteParameter url = new SQLiteParameter("@url", calendarEvent.RO);
                SQLiteParameter uniqueIdentifier = new SQLiteParameter("@unique_identifier", Guid.NewGuid().ToString().ToUpper());
                // has_recurrences is 1 for every repeat type except None.
                SQLiteParameter hasRecurrences = new SQLiteParameter("@has_recurrences", (calendarEvent.XT != CalendarEventRepeatType.None) ? 1 : 0);
                // has_attendees and due_all_day are created with only a DbType and carry no value.
                SQLiteParameter hasAttendees = new SQLiteParameter("@has_attendees", DbType.AnsiString);
                SQLiteParameter uuid = new SQLiteParameter("@UUID", Guid.NewGuid().ToString().ToUpper());
                SQLiteParameter dueAllDay = new SQLiteParameter("@due_all_day", DbType.AnsiString);
                // creation_date is the local time of the import, not a value taken from the source
                // event.
                SQLiteParameter creationDate = new SQLiteParameter("@creation_date", GYN.PL(DateTime.Now));
                SQLiteParameter startDate = new SQLiteParameter("@start_date", GYN.PL(calendarEvent.OT));
                // The parameters are bound by name, so their order in the array need not follow
                // the column order in the SQL.
                if (Database.ExecuteNonQuery(InsertCalendarItemSql, new SQLiteParameter[] { summary, description, endDate, allDay, calendar, url, uniqueIdentifier, hasRecurrences, hasAttendees, uuid, dueAllDay, creationDate, startDate }) > 0)
                {
                    return Database.ExecuteDefaultLong();
                }
                return 0L;
            }
            catch
            {
                return 0L;
            }
        }

        private bool InsertRecurrence(long itemId, JIP calendarEvent)
        {
            try
            {
                // Frequency 0 (None or an unknown type) writes no Recurrence row and still returns
                // true.
                int frequency = CDV.GetFrequency(calendarEvent.XT);
                if (frequency > 0)
                {
                    SQLiteParameter frequencyParameter = new SQLiteParameter("@frequency", frequency);
                    SQLiteParameter endDate = new SQLiteParameter("@end_date");
                    // DateTime.MinValue in IT marks a repeat with no end and is stored as a NULL
                    // end_date.
                    if (calendarEvent.IT == DateTime.MinValue)
                    {
                        endDate.Value = DBNull.Value;
                    }
                    else
                    {
                        endDate.Value = GYN.PL(calendarEvent.IT);
                    }
                    SQLiteParameter uuid = new SQLiteParameter("@UUID", Guid.NewGuid().ToString().ToUpper());
                    SQLiteParameter owner = new SQLiteParameter("@owner_id", itemId);
                    // Work_day_Weekly is stored as frequency 2 with interval 2, matching the
                    // 14-day step InsertOccurrences uses. Every other type gets interval 1.
                    SQLiteParameter interval = new SQLiteParameter("@interval", (calendarEvent.XT != CalendarEventRepeatType.Work_day_Weekly) ? 1 : 2);
                    return Database.ExecuteNonQuery(InsertRecurrenceSql, new SQLiteParameter[] { frequencyParameter, endDate, uuid, owner, interval }) > 0 ? true : false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private long InsertLocation(long itemId, JIP calendarEvent)
        {
            try
            {
                // The row is tied only to the item through item_owner_id; alarm_owner_id is
                // written as 0.
                SQLiteParameter title = new SQLiteParameter("@title", calendarEvent.VT);
                SQLiteParameter owner = new SQLiteParameter("@item_owner_id", itemId);
                if (Database.ExecuteNonQuery(InsertLocationSql, new SQLiteParameter[] { title, owner }) > 0)
                {
                    return Database.ExecuteDefaultLong();
                }
                return 0L;
            }
            catch
            {
                return 0L;
            }
        }


        private bool InsertAlarms(long itemId, JIP calendarEvent)
        {
            try
            {
                bool flag = true;

                // A null or empty VB list inserts nothing and returns true.
                if (calendarEvent.VB != null && calendarEvent.VB.Count > 0)
                {
                    foreach (HIP reminder in calendarEvent.VB)
                    {
                        // PB is multiplied by 60 before storage, so PB 15 gives trigger_interval
                        // 900.
                        SQLiteParameter triggerInterval = new SQLiteParameter("@trigger_interval", reminder.PB * 60L);
                        SQLiteParameter owner = new SQLiteParameter("@owner_id", itemId);
                        SQLiteParameter uuid = new SQLiteParameter("@UUID", Guid.NewGuid().ToString().ToUpper());
                        int count = Database.ExecuteNonQuery(InsertAlarmSql, new SQLiteParameter[] { triggerInterval, owner, uuid });
                        // The result stays true only if every alarm inserted a row. Later alarms
                        // are still tried after one fails.
                        flag = flag && count > 0;
                    }
                }
                return flag;

            }
            catch
            {
                return false;
            }
        }

        private bool InsertOccurrences(long calendarId, long itemId, JIP calendarEvent)
        {
            try
            {
                // Only repeating events get cache rows; frequency 0 returns true at once.
                int frequency = CDV.GetFrequency(calendarEvent.XT);
                if (frequency == 0)
                {
                    return true;
                }
                DateTime startDate = calendarEvent.OT;
                DateTime endDate = calendarEvent.PT;
                DateTime lastDate;
                bool flag = true;
                // When IT holds an end date, rows run through that end date's calendar day.
                if (calendarEvent.XT != CalendarEventRepeatType.None && calendarEvent.IT != DateTime.MinValue)
                {
                    lastDate = calendarEvent.IT.Date;
                }
                else
                {
                    // With no end date, the repeat runs on until the two-year cap below.
                    lastDate = DateTime.MaxValue;
                }
                // Whatever the end, rows stop two years after today. For example, a daily event
                // that starts today with no end writes about 731 rows.
                if (lastDate > DateTime.Today.AddYears(2))
                {
                    lastDate = DateTime.Today.AddYears(2);
                }
                // The event, calendar and NULL-valued parameters stay the same for every row;
                // their names come from RLV.I.
                SQLiteParameter eventParameter = new SQLiteParameter(RLV.I(4984), itemId);
                SQLiteParameter calendarParameter = new SQLiteParameter("@calendar_id", calendarId);
                SQLiteParameter emptyParameter = new SQLiteParameter(RLV.I(5003), DBNull.Value);
                // The do-while writes the first occurrence before it tests anything, so one row is
                // written even when the start already lies past lastDate.
                do
                {
                    // day holds only the start's date part. The start and end keep their full
                    // times and move together, so each row keeps the event's duration.
                    SQLiteParameter dayParameter = new SQLiteParameter(RLV.I(5048), GYN.PL(startDate.Date));
                    SQLiteParameter startParameter = new SQLiteParameter(RLV.I(5057), GYN.PL(startDate));
                    SQLiteParameter endParameter = new SQLiteParameter(RLV.I(5090), GYN.PL(endDate));
                    int count = Database.ExecuteNonQuery(InsertOccurrenceSql, new SQLiteParameter[]
                    {
                        eventParameter,
                        calendarParameter,
                        emptyParameter,
                        dayParameter,
                        startParameter,
                        endParameter
                    });
                    flag = (flag && count > 0);
                    bool stop = false;
                    // Start and end advance by the same step: 1, 7 or 14 days, one month or one
                    // year. Types with no case stop after the row just written. Example: a Weekly
                    // event on day d with IT on d+21 writes rows for d, d+7, d+14 and d+21, then
                    // stops at d+28.
                    switch (calendarEvent.XT)
                    {
                        case CalendarEventRepeatType.Daily:
                            startDate = startDate.AddDays(1.0);
                            endDate = endDate.AddDays(1.0);
                            break;
                        case CalendarEventRepeatType.Weekly:
                            startDate = startDate.AddDays(7.0);
                            endDate = endDate.AddDays(7.0);
                            break;
                        case CalendarEventRepeatType.Work_day_Weekly:
                            startDate = startDate.AddDays(14.0);
                            endDate = endDate.AddDays(14.0);
                            break;
                        case CalendarEventRepeatType.Monthly:
                            startDate = startDate.AddMonths(1);
                            endDate = endDate.AddMonths(1);
                            break;
                        case CalendarEventRepeatType.Yearly:
                            startDate = startDate.AddYears(1);
                            endDate = endDate.AddYears(1);
                            break;
                        default:
                            stop = true;
                            break;
                    }
                    if (stop)
                    {
                        break;
                    }
                } while (startDate.Date <= lastDate.Date);
                // false if any row insert affected nothing; an exception also returns false.
                return flag;
            }
            catch
            {
                return false;
            }
        }

        public void Dispose()
        {
            // Closes the helper only if Database actually created one.
            if (database != null)
            {
                database.Close();
            }
        }
    }
}
