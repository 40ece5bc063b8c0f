using System;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// The base of 016's library jobs, on the task framework (YMN): created with the object it
    /// works on, a user state and a completion handler; a worker queue (IBO) runs it through KW,
    /// which calls the job's work UW. The job reports its progress and outcome as a job result
    /// (HFV: ZW status, WL message, TW error code, IW progress, JW stop requested) and ends with
    /// MW, which passes through GW, where a job adds what it does on completion. EW and YW are
    /// raised in KW before and after its work (the jobs' owners open and close a library
    /// transaction on them, whose close ends the jobs the work queued), so a job that never runs
    /// raises neither.
    /// </summary>
    internal abstract class EFV : YMN, YFV, HFV
    {
        private readonly object owner;

        protected EFV(object owner, object state, SyncCompletedHandler completed)
            : base(completed, state)
        {
            this.owner = owner;
        }

        /// <summary>The object the job works on.</summary>
        public object Owner
        {
            get { return this.owner; }
        }

        /// <summary>Raised when the job starts its work.</summary>
        public event EventHandler EW;

        /// <summary>Raised when the job's work has run.</summary>
        public event EventHandler YW;

        /// <summary>The job's work.</summary>
        protected abstract void UW();

        /// <summary>
        /// Runs the work between EW and YW; an exception ends the job as failed with its message.
        /// </summary>
        public void KW()
        {
            try
            {
                this.FW(EventArgs.Empty);
                try
                {
                    this.UW();
                }
                finally
                {
                    this.CW(EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                JKN.I(ex);
                this.WL = ex.Message;
                this.ZW = PRN.Failure;
                this.MW();
            }
        }

        /// <summary>Ends the job.</summary>
        public void MW()
        {
            this.GW(EventArgs.Empty);
        }

        /// <summary>Completion: raises the task's completion with its status, once.</summary>
        protected virtual void GW(EventArgs e)
        {
            if (this.IsCompleted)
            {
                return;
            }
            this.FV();
        }

        /// <summary>Before the work: raises EW.</summary>
        protected virtual void FW(EventArgs e)
        {
            EventHandler started = this.EW;
            if (started != null)
            {
                started(this, e);
            }
        }

        /// <summary>After the work: raises YW.</summary>
        protected virtual void CW(EventArgs e)
        {
            EventHandler finished = this.YW;
            if (finished != null)
            {
                finished(this, e);
            }
        }

        /// <summary>The task's completion with its outcome (the task framework's IL).</summary>
        protected virtual void LQ(SyncCompletedEventArgs e)
        {
            base.IL(e);
        }

        protected sealed override void IL(SyncCompletedEventArgs e)
        {
            this.LQ(e);
        }

        /// <summary>True once the job is asked to stop.</summary>
        public bool JW
        {
            get { return this.ZL; }
        }

        object HFV.AW
        {
            get { return this.AW; }
        }

        public int RW
        {
            get { return this.Progress; }
        }
    }
}
