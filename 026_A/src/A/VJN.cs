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

        protected override bool I(object state)
        {
            return outcome;
        }
    }
}
