using System;

namespace A
{
    /// <summary>
    /// Arguments of a connection's status change (RUQ.GQ): the new status.
    /// </summary>
    public class QDB : EventArgs
    {
        private readonly YUQ status;

        public QDB(YUQ status)
        {
            this.status = status;
        }

        public YUQ I
        {
            get { return status; }
        }
    }
}
