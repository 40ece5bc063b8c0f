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
        private readonly GJN task;
        private readonly bool cancelled;

        public VDB(GJN task, YUQ status, bool cancelled)
            : base(status)
        {
            this.task = task;
            this.cancelled = cancelled;
        }

        public GJN Task
        {
            get { return task; }
        }

        public bool Cancelled
        {
            get { return cancelled; }
        }
    }
}
