namespace A
{
    /// <summary>
    /// What MXO's two lists (TXO events, AXO calendars) share: FXO fills them, MXO empties them
    /// before a read and accepts their changes after. Loading a list reads the whole service
    /// again; a backup is not written, so saving fails.
    /// </summary>
    internal abstract class BackupCalendarList<TItem, TBase> : BXO<TItem, TBase>
        where TItem : class, IKQ, TBase
        where TBase : XJP
    {
        private readonly MXO owner;

        protected BackupCalendarList(MXO owner)
        {
            this.owner = owner;
        }

        protected override bool SA(YMN job, object state)
        {
            return job.NB(owner.JU(true, null, null));
        }

        protected override bool PA(YMN job, object state)
        {
            return false;
        }

        /// <summary>
        /// The item with this id, or null.
        /// </summary>
        public TBase UQ(int id)
        {
            foreach (TBase item in this)
            {
                if (item.NL == id)
                {
                    return item;
                }
            }
            return default(TBase);
        }
    }
}
