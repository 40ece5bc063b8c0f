using System;
using System.Collections.Generic;
using System.IO;
using A;
using Xunit;

namespace Tests
{
    public class CalendarDatabaseTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "calendar-" + Guid.NewGuid().ToString("N") + ".sqlitedb");

        public CalendarDatabaseTests()
        {
            SQLiteHelper db = new SQLiteHelper(path);
            db.ExecuteBatch(new[] {
                "CREATE TABLE Store (ROWID INTEGER PRIMARY KEY, name TEXT)",
                "CREATE TABLE Calendar (ROWID INTEGER PRIMARY KEY, store_id INTEGER, title TEXT, flags INTEGER, supported_entity_types INTEGER)",
                "CREATE TABLE CalendarItem (ROWID INTEGER PRIMARY KEY, summary TEXT, description TEXT, start_tz TEXT, start_date REAL, end_date REAL, all_day INTEGER, calendar_id INTEGER, url TEXT, birthday_id INTEGER, hidden INTEGER, availability INTEGER, has_recurrences INTEGER, has_attendees INTEGER, priority INTEGER, due_date REAL, due_all_day INTEGER, completion_date REAL, orig_item_id INTEGER, orig_date REAL)",
                "CREATE TABLE Location (ROWID INTEGER PRIMARY KEY, title TEXT, item_owner_id INTEGER)",
                "CREATE TABLE Recurrence (ROWID INTEGER PRIMARY KEY, frequency INTEGER, interval INTEGER, end_date REAL, count INTEGER, week_start INTEGER, specifier TEXT, owner_id INTEGER)",
                "CREATE TABLE Alarm (ROWID INTEGER PRIMARY KEY, trigger_date REAL, trigger_interval INTEGER, type INTEGER, owner_id INTEGER, calendaritem_owner_id INTEGER, proximity INTEGER, disabled INTEGER)",
                "INSERT INTO Store VALUES (1, 'Default')",
                "INSERT INTO Calendar VALUES (1, 1, 'Home', 0, 4)",
                "INSERT INTO CalendarItem (ROWID, summary, start_date, end_date, all_day, calendar_id, has_recurrences) VALUES (1, 'Dentist', 600000000, 600003600, 0, 1, 1)",
                "INSERT INTO Location VALUES (1, 'High Street', 1)",
                "INSERT INTO Recurrence (frequency, interval, owner_id) VALUES (2, 2, 1)",
                "INSERT INTO Alarm (trigger_interval, type, owner_id, calendaritem_owner_id, proximity, disabled) VALUES (-900, 0, 0, 1, 0, 0)",
            });
            db.Close();
        }

        // The database rows are internal records: their columns are read by name.
        private static object Field(object row, string name)
        {
            return row.GetType().GetField(name).GetValue(row);
        }

        public void Dispose()
        {
            File.Delete(path);
        }

        // Events come with their calendar, location and recurrence joined; from major version 8
        // a reminder's owner is read from calendaritem_owner_id.
        [Fact]
        public void ReadsCalendarsEventsAndRemindersOfACalendarDatabase()
        {
            using (UDV calendar = new KDV(new Version(9, 0), path))
            {
                Assert.Equal("Home", Assert.Single(calendar.GetCalendars()).title);
                LJP ev = Assert.Single(calendar.GetEvents());
                Assert.Equal("Dentist", Field(ev, "summary"));
                Assert.Equal("High Street", Field(ev, "Location"));
                Assert.Equal("Home", Field(ev, "calendarName"));
                Assert.Equal(2, Field(ev, "Interval"));
                QJP reminder = Assert.Single(calendar.GetReminders());
                Assert.Equal(1, Field(reminder, "Owner_Id"));
                Assert.Equal(-900, Field(reminder, "Trigger_interval"));
            }
        }
    }
}
