namespace A
{
    using System;

    /// <summary>
    /// The task that updates one item: it runs its work like any task and, when it ends, reports
    /// the item to the item handler (an update, with the task's result).
    /// </summary>
    public class KKQ : YMN
    {
        private readonly ZALRELIN.Device.SyncItemCompletedHandler itemCompleted;
        private readonly IKQ item;

        public KKQ(OMN work, Object state, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue,
            ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, IKQ item)
            : base(work, state, completed, userValue)
        {
            this.itemCompleted = itemCompleted;
            this.item = item;
        }

        protected override void IB(ZALRELIN.Device.SyncCompletedEventArgs syncArgs)
        {
            base.IB(syncArgs);
            ZALRELIN.Device.SyncItemCompletedHandler handler = itemCompleted;
            if (handler != null)
                handler(this, new ZALRELIN.Device.SyncItemCompletedEventArgs(syncArgs.UserState, item, syncArgs.Result, syncArgs.ErrorCode, syncArgs.ErrorText, SRN.Update));
        }
    }
}
