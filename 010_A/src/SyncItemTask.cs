/*
 * Represents one item's sync as a task that derives from YMN, keeping the item, the kind of sync
 * and a per-item completion handler. The kind is either passed in or taken from the item's WY
 * value when the task is built. On completion, a successful result first calls the item's DH, then
 * the base IL runs, and the per-item handlers are called last with the item and the sync kind.
 */
namespace A
{
    public class SyncItemTask : YMN
    {
        private SRN syncType;

        private IKQ item;

        private ZALRELIN.Device.SyncItemCompletedHandler itemCompleted;

        public SyncItemTask(OMN owner, object userState, ZALRELIN.Device.SyncCompletedHandler completed, object tag, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, SRN syncType, IKQ item) : base(owner, userState, completed, tag)
        {
            this.itemCompleted = itemCompleted;
            this.syncType = syncType;
            this.item = item;
            base.Context = item;
        }

        /// <summary>
        /// Maps LL to Add, WL to Delete and QL to Update. A null item or any other WY value leaves
        /// syncType at the default value of SRN.
        /// </summary>
        public SyncItemTask(OMN owner, object userState, ZALRELIN.Device.SyncCompletedHandler completed, object tag, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, IKQ item) : base(owner, userState, completed, tag)
        {
            this.item = item;
            this.itemCompleted = itemCompleted;
            base.Context = item;
            if (item != null)
            {
                RKQ wy = item.WY;
                switch (wy)
                {
                case RKQ.LL:
                    this.syncType = SRN.Add;
                    break;
                case RKQ.WL:
                    this.syncType = SRN.Delete;
                    break;
                case RKQ.QL:
                    this.syncType = SRN.Update;
                    break;
                }
            }
        }

        /// <summary>
        /// DH runs only on PRN.Success and before base.IL. The item handlers run after base.IL,
        /// even when the result is not a success.
        /// </summary>
        protected override void IL(ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            if (this.item != null)
            {
                if (e.Result == PRN.Success)
                {
                    this.item.DH();
                }
            }
            base.IL(e);
            if (this.itemCompleted != null)
            {
                this.itemCompleted(this, new ZALRELIN.Device.SyncItemCompletedEventArgs(e.UserState, this.item, e.Result, e.ErrorCode, e.ErrorText, this.syncType));
            }
        }

        public IKQ Item
        {
            get
            {
                return this.item;
            }
        }

        public SRN SyncType
        {
            get
            {
                return this.syncType;
            }
        }

        /// <summary>
        /// Adds to and removes from the same delegate field as the constructor handler, so both the
        /// constructor handler and later subscribers are called.
        /// </summary>
        public event ZALRELIN.Device.SyncItemCompletedHandler ItemCompleted
        {
            add
            {
                this.itemCompleted += value;
            }
            remove
            {
                this.itemCompleted -= value;
            }
        }
    }
}
