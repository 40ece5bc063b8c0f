/*
 * Row shape for KDV's CalendarEventQuery. Each public field is named after a column or alias in
 * that query, including Location, Frequency, Recurrence_End_Date and calendarName from the joined
 * tables. KDV.GetEvents returns the rows as LJP.
 */
namespace Syromex.IOSDatabase.Calendars
{
    internal class DBCalendarEvent : A.LJP
    {
        public int ID;
        public int calendar_id;
        public string calendarName;
        public string summary;
        public string description;
        public string start_tz;
        /// <summary>
        /// Dates are kept as the raw doubles stored in the columns.
        /// </summary>
        public double start_date;
        public double end_date;
        public int all_day;
        public string url;
        public int birthday_id;
        public int hidden;
        public int has_recurrences;
        public int has_attendees;
        public int priority;
        public double due_date;
        public int due_all_day;
        public double completion_date;
        public string Location;
        public int Frequency;
        public int Interval;
        public double Recurrence_End_Date;
        public int orig_item_id;
        public double orig_date;
        /// <summary>
        /// Spelled to match the Recurrence_Cout alias, which the query fills from Recurrence.count.
        /// </summary>
        public int Recurrence_Cout;
        public int weekStart;
        public string specifier;
    }
}
