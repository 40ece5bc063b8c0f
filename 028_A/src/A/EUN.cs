using System.Collections.Generic;
namespace A
{
	internal abstract class EUN<TItem> : List<TItem> , HIN
	{
		
		protected EIN syncState;

		
		protected int syncVersion;

		
		protected EUN ()
		{
		}

		
		internal YMN JU (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			YMN request = new YMN (new OMN (RunSync), null, handler, state);
			return request;
		}

		
		private bool RunSync (YMN request, object state)
		{
			bool result = this.SA (request, state);
			if (result) {
				this.syncState = EIN.Completed;
			}
			 else {
				this.syncState = EIN.Failed;
			}
			// Incremented on success and failure alike, so SyncVersion counts finished attempts.
			// An exception from SA skips both this and the state update, leaving the state as it
			// was.
			this.syncVersion++;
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
		}

		public int SyncVersion {
			get {
				return this.syncVersion;
			}
		}

		public virtual KIN DL {
			get {
				return KIN.Task;
			}
		}
	}
}
