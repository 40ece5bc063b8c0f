using System;

namespace A
{
    /// <summary>
    /// Arguments of a connection operation's events (HDB.TW at its start, JW while the
    /// connection is open, ZW at its end): the task that runs it, the status it leaves, and
    /// whether the task was cancelled.
    /// </summary>
    public class VDB : QDB
    {
        private readonly bool cancelled;

        public VDB(GJN task, YUQ status, bool cancelled)
            : base(status, task)
        {
            this.cancelled = cancelled;
        }

        public bool Cancelled
        {
            get { return cancelled; }
        }
    }
}
