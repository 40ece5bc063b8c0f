/*
 * Row shape for both KDV alarm queries, which GetReminders returns as QJP.
 */
namespace Syromex.IOSDatabase.Calendars
{
    internal class DBCalendarReminderItem : A.QJP
    {
        public int ID;
        public double Trigger_Date;
        public int Trigger_interval;
        public int Owner_Id;
        public int Disabled;
    }
}
