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
        /// <summary>The action, under the name 005's and 007's lists read it.</summary>
        public MKQ I { get { return this.dataItemAction; } }
    }
}
