using System;

namespace A
{
    /// <summary>
    /// Arguments of a connection's status change (RUQ.GQ): the new status; for an operation, the
    /// task that runs it; when the engine has run an action (HDB.FL), also the action, so that a
    /// listener runs its own step as part of that task (003's hub joins its device so) and hands
    /// back the status it leaves (Result, the connection's status until a listener sets it).
    /// </summary>
    public class QDB : EventArgs
    {
        private readonly YUQ status;
        private readonly GJN task;
        private readonly FUQ action;

        public QDB(YUQ status)
        {
            this.status = status;
            Result = status;
        }

        public QDB(YUQ status, GJN task)
            : this(status)
        {
            this.task = task;
        }

        public QDB(YUQ status, GJN task, FUQ action)
            : this(status, task)
        {
            this.action = action;
        }

        public YUQ I
        {
            get { return status; }
        }

        public GJN Task
        {
            get { return task; }
        }

        public FUQ Action
        {
            get { return action; }
        }

        public YUQ Result { get; set; }
    }
}
