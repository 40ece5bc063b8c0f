using System;
namespace A
{
    /// <summary>
    /// A job result shared by a number of sub-jobs (SLO hands its refresh's result to five): each
    /// sub-job's MW() counts one done and the last one completes the job; YV() ends the whole job
    /// at once, as the callers do when a step is stopped or fails. Everything else is the job's.
    /// </summary>
    internal class CFV : HFV
    {
        private readonly HFV job;
        private readonly int parts;
        private int done;

        public CFV(HFV job, int parts)
        {
            this.job = job;
            this.parts = parts;
        }

        public void MW()
        {
            if (++done == parts)
            {
                job.MW();
            }
        }

        /// <summary>A part starts: the job reports the share of the parts already done.</summary>
        public void TQ()
        {
            job.IW(Math.Min(done, parts) * 100 / parts);
        }

        public void YV()
        {
            if (done < parts)
            {
                done = parts;
                job.MW();
            }
        }

        public bool JW { get { return job.JW; } }
        public object AW { get { return job.AW; } }
        public string WL { get { return job.WL; } set { job.WL = value; } }
        public int TW { get { return job.TW; } set { job.TW = value; } }
        public PRN ZW { get { return job.ZW; } set { job.ZW = value; } }
        public void IW(int percent) { job.IW(percent); }
        public int RW { get { return job.RW; } }
    }
}
