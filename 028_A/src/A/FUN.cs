using System;
namespace A
{
	internal abstract class FUN<TItem, TBase> : ZALRELIN.Device.DataItemList<TItem, TBase>, HIN where TItem : class, IKQ, TBase
	{
		
		protected EIN syncState;

		protected FUN ()
		{
		}

		internal YMN JU (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			YMN request = new YMN (new OMN (RunSync), null, handler, state);
			return request;
		}

		private bool RunSync (YMN request, object state)
		{
			base.NextLiveConnection ();
			bool flag = false;
			bool result;
			// If SA throws, the state is set to Failed before the exception is rethrown, so it
			// does not stay Running.
			try {
				flag = this.SA (request, state);
			}
			 catch (System.Exception) {
				this.syncState = EIN.Failed;
				throw;
			}
			if (flag) {
				this.syncState = EIN.Completed;
			}
			 else {
				this.syncState = EIN.Failed;
			}
			result = flag;
			return result;
		}

		public XJN I (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			this.syncState = EIN.Running;
			YMN request = this.JU (handler, state);
			request.PL ();
			return request;
		}

		protected abstract bool SA (YMN request, object state);

		public EIN SyncState {
			get {
				return this.syncState;
			}
			// A public setter lets an owner such as VDI mark the list Completed after clearing it
			// without a sync.
			set {
				this.syncState = value;
			}
		}

		public virtual KIN DL {
			get {
				return KIN.Task;
			}
		}

		int HIN.SyncVersion {
			get {
				return base.LiveConnection;
			}
		}
	}
}
