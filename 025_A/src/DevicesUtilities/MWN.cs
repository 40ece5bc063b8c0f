/*
 * Extends the YMN operation so it can also carry an SRN item. Its IL override first raises the
 * item handler, when one was given, with SyncItemCompletedEventArgs built from the completion and
 * that item, then passes the completion on to base.IL. The first constructor passes null as the
 * base completion handler; the second sets no item and no item handler.
 */
using A;
using ZALRELIN.Device;

namespace DevicesUtilities
{
	class MWN
		: YMN
	{
		private SRN o_clonedItem;
		private SyncItemCompletedHandler m_OnItemCompleted;

		public MWN(SRN original, OMN p_Synchronizer, object p_UserArg, SyncItemCompletedHandler p_OnItemCompleted, object p_OnItemCompletedArg)
			: base(p_Synchronizer, p_UserArg, null, p_OnItemCompletedArg)
		{
			o_clonedItem=original;
			m_OnItemCompleted=p_OnItemCompleted;
		}

		public MWN(OMN p_Synchronizer, object p_UserArg, SyncCompletedHandler p_OnCompleted, object p_Asyncarg)
			: base(p_Synchronizer, p_UserArg, p_OnCompleted, p_Asyncarg)
		{
		}

		protected override void IL(SyncCompletedEventArgs p_CompletedArg)
		{
			SyncItemCompletedHandler ev = m_OnItemCompleted;
			if (null != ev)
			{
				SyncItemCompletedEventArgs arg=new SyncItemCompletedEventArgs(p_CompletedArg, o_clonedItem);
				ev(this, arg);
			}

			base.IL(p_CompletedArg);
		}

		public SRN ClonedItem
		{
			get { 
				return o_clonedItem; 
			}
		}
	}
}
