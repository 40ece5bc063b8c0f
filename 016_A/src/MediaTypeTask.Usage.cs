using ZALRELIN.Device;

namespace A
{
    internal partial class MediaTypeTask
    {
        private MUV usage = new MUV();

        /// <summary>The room the library took when the usage job last ran.</summary>
        public MUV RM
        {
            get { return this.usage; }
        }

        /// <summary>Queues a job that reads the library's usage (JU) for this media type.</summary>
        public XJN UC(SyncCompletedHandler I)
        {
            UsageJob job = new UsageJob(this, I);
            this.primary.LL(job);
            return job;
        }

        private class UsageJob : EFV
        {
            private readonly MediaTypeTask owner;

            public UsageJob(MediaTypeTask owner, SyncCompletedHandler completed)
                : base(owner, null, completed)
            {
                this.owner = owner;
            }

            protected override void UW()
            {
                this.owner.usage = this.owner.JU();
                this.MW();
            }
        }
    }
}
