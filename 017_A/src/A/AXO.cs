namespace A
{
    /// <summary>
    /// The calendar list of a backup's calendar service (MXO.Calendars).
    /// </summary>
    internal class AXO : BackupCalendarList<BackupCalendar, XIP>, IIP
    {
        public AXO(MXO owner)
            : base(owner)
        {
        }

        public XIP Z()
        {
            BackupCalendar calendar = new BackupCalendar(new BackupCalendar.Record());
            Add(calendar);
            return calendar;
        }
    }
}
