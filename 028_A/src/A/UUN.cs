namespace A
{
	internal abstract class UUN : HIN
	{
		
		protected EIN syncState;

		
		protected int syncVersion;

		protected UUN ()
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
			// Counted on failure too, so one success and one failure leave SyncVersion at 2. An
			// exception from SA skips both updates.
			this.syncVersion++;
			return result;
		}

		/// <summary>
		/// No Running state is set on this path, unlike I.
		/// </summary>
		public bool JU (YMN parent)
		{
			YMN request = this.JU (null, YQI.I);
			if (parent != null) {
				return parent.NB (request);
			}
			return request.OB ();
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
