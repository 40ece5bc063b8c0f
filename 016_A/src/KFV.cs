using System.Collections.Generic;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// A library job made of other library jobs (YV adds one), run in the order they were added
    /// when the queue runs it; it ends failed when one of them fails and stops when asked to.
    /// </summary>
    internal class KFV : EFV
    {
        private readonly List<YFV> jobs = new List<YFV>();

        public KFV(SyncCompletedHandler completed, object state)
            : base(null, state, completed)
        {
        }

        public void YV(YFV job)
        {
            if (job != null)
            {
                this.jobs.Add(job);
            }
        }

        protected override void UW()
        {
            this.ZW = PRN.Success;
            foreach (YFV job in this.jobs)
            {
                if (this.JW)
                {
                    this.ZW = PRN.Canceled;
                    break;
                }
                job.KW();
                HFV result = job as HFV;
                if (result != null && result.ZW == PRN.Failed)
                {
                    this.ZW = PRN.Failed;
                    this.WL = result.WL;
                }
            }
            this.MW();
        }
    }
}
