/*
 * Event arguments that pair a data item with a state value; PKQ builds them for its two
 * before-change events.
 */
using System;

namespace A
{
	public class AKQ : EventArgs
	{
		private IKQ dataItem;
		private RKQ itemState;

		public AKQ (IKQ dataItem, RKQ itemState)
		{
			this.dataItem = dataItem;
			this.itemState = itemState;
		}
		public IKQ DataItem{
			get{
				return dataItem;
			}
		}
		public RKQ ItemState{
			get{
				return this.itemState;
			}
		}
	}
}
