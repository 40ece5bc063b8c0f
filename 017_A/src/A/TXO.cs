namespace A
{
    /// <summary>
    /// The event list of a backup's calendar service (MXO.Events).
    /// </summary>
    internal class TXO : BackupCalendarList<BackupCalendarEvent, JIP>, RIP
    {
        public TXO(MXO owner)
            : base(owner)
        {
        }

        public JIP Z()
        {
            BackupCalendarEvent calendarEvent = new BackupCalendarEvent(new BackupCalendarEvent.Record());
            Add(calendarEvent);
            return calendarEvent;
        }
    }
}
