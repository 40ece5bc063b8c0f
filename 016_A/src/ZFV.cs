namespace A
{
    /// <summary>
    /// A job result that belongs to no job: it keeps what is reported to it and is never asked
    /// to stop. The library's callers pass it where they do not follow the outcome.
    /// </summary>
    internal class ZFV : HFV
    {
        /// <summary>A shared instance.</summary>
        internal static readonly ZFV YV = new ZFV();

        private readonly object syncLock = new object();
        private int percent;

        public void MW()
        {
        }

        public bool JW
        {
            get { return false; }
        }

        public object AW
        {
            get { return this.syncLock; }
        }

        public string WL { get; set; }

        public int TW { get; set; }

        public PRN ZW { get; set; }

        public void IW(int I)
        {
            this.percent = I;
        }

        public int RW
        {
            get { return this.percent; }
        }
    }
}
