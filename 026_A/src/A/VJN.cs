namespace A
{
    /// <summary>
    /// A task whose outcome is known when it is made (the readable twin is CompletedSyncResult):
    /// the sync methods return it when there is nothing to do. It starts at once, completes
    /// with the given success or failure and calls the handler.
    /// </summary>
    public class VJN : YMN
    {
        private readonly bool outcome;

        public VJN(bool succeeded, ZALRELIN.Device.SyncCompletedHandler handler, object state) : base(handler, state)
        {
            outcome = succeeded;
            PL();
        }

        /// <summary>
        /// The same with a task name (003's helper-app checks, BX, give theirs an empty one).
        /// </summary>
        public VJN(bool succeeded, string taskId, ZALRELIN.Device.SyncCompletedHandler handler, object state) : base(taskId, handler, state)
        {
            outcome = succeeded;
            PL();
        }

        /// <summary>
        /// The same for one item (005's message update): once completed, the item handler gets
        /// the outcome. (The item argument is optional, so that a call with a null handler keeps
        /// meaning the constructor above.)
        /// </summary>
        public VJN(bool succeeded, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state, object item = null)
            : this(succeeded, (ZALRELIN.Device.SyncCompletedHandler)null, state)
        {
            if (itemHandler != null)
                itemHandler(this, new ZALRELIN.Device.SyncItemCompletedEventArgs(state, item, succeeded ? PRN.Success : PRN.Failed, 0, null, SRN.None));
        }

        protected override bool I(object state)
        {
            return outcome;
        }
    }
}
