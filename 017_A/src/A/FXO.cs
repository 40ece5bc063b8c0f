using System.IO;
using Syromex.IOSDatabase.Calendars;

namespace A
{
    /// <summary>
    /// The job that reads a backup's calendar database (at the path given) into its calendar
    /// service's lists, through 015's KDV: each calendar into MXO.Calendars, each event into
    /// MXO.Events. A backup without the database fails the job.
    /// </summary>
    internal class FXO : YMN
    {
        private readonly MXO owner;

        private readonly string path;

        public FXO(MXO owner, string path)
        {
            this.owner = owner;
            this.path = path;
        }

        /// <summary>
        /// KDV's version only picks the reminder query, and no reminder is read here, so none is
        /// given.
        /// </summary>
        protected override bool I(object state)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            using (KDV database = new KDV(null, path))
            {
                foreach (UMP row in database.GetCalendars())
                {
                    owner.Calendars.ListAdd(new BackupCalendar(row));
                }
                foreach (LJP row in database.GetEvents())
                {
                    owner.Events.ListAdd(new BackupCalendarEvent((DBCalendarEvent)row));
                }
            }
            return true;
        }
    }
}
