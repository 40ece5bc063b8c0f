using System;

namespace A
{
    /// <summary>
    /// Event data for the after-change events: the item and the action taken.
    /// </summary>
    public class HKQ : EventArgs
    {
        private MKQ dataItemAction;
        private IKQ dataItem;

        public HKQ(IKQ dataItem, MKQ dataItemAction)
        {
            this.dataItem = dataItem;
            this.dataItemAction = dataItemAction;
        }

        public MKQ Action { get { return this.dataItemAction; } }
        public IKQ DataItem { get { return this.dataItem; } }
    }
}
