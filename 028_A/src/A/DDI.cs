/*
 * Base for device data units with no item list. It inherits state tracking and the full sync of
 * UUN, and adds an item-sync request around PA and a reset request around VZ. XW chooses between
 * these by mode. Requests made by LL and SW start immediately, while the internal JU only builds
 * one. A successful reset marks the unit Completed without changing syncVersion.
 */
using System;
namespace A
{
	internal abstract class DDI : UUN, FIN, DRN, CIN, HIN
	{
		protected DDI ()
		{
		}

		/// <summary>
		/// Hides UUN's method of the same signature. The request here runs PA through RunItemSync
		/// instead of SA, so syncState and syncVersion are left unchanged. With a parent, the
		/// request is attached through the parent's NB; otherwise its own OB is called and its
		/// result returned.
		/// </summary>
		public bool JU (YMN parent)
		{
			YMN request = this.JU (null, null, YQI.I);
			if (parent != null) {
				return parent.NB (request);
			}
			return request.OB ();
		}

		public XJN LL (ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
		{
			YMN request = this.JU (handler, itemHandler, state);
			request.PL ();
			return request;
		}

		public XJN LL (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			return this.LL (handler, null, state);
		}

		internal YMN JU (ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
		{
			YMN request = new YMN (new OMN (RunItemSync), itemHandler, handler, state);
			return request;
		}

		private bool RunItemSync (YMN request, object state)
		{
			// Unlike RunReset and UUN's RunSync, this step does not change syncState, whatever PA
			// returns.
			return this.PA (request, state);
		}

		public XJN SW (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			YMN request = new YMN (new OMN (RunReset), null, handler, state);
			request.PL ();
			return request;
		}

		private bool RunReset (YMN request, object state)
		{
			bool flag = this.VZ (request, state);
			if (flag) {
				// On failure the previous state is kept.
				this.syncState = EIN.Completed;
			}
			return flag;
		}

		protected virtual bool VZ (YMN request, object state)
		{
			return true;
		}

		public XJN XW (SJP mode, ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			// SJP.I answers at once with a finished success. SJP.Z does the same when the last
			// full sync completed, and otherwise starts one through I. SJP.LL starts a reset. Any
			// other value throws.
			switch (mode) {
			case SJP.I:
				return new VJN (true, handler, state);
			case SJP.Z:
				if (this.SyncState == EIN.Completed) {
					return new VJN (true, handler, state);
				}
				return this.I (handler, state);
			case SJP.LL:
				return this.SW (handler, state);
			default:
				throw new System.ArgumentOutOfRangeException (ZQI.I (1));
			}
		}

		public XJN NW (SJP mode, ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			return null;
		}

		protected abstract bool PA (YMN request, object state);

		public override KIN DL {
			get {
				return base.DL | KIN.Task;
			}
		}

		public virtual UIN WL {
			get {
				return UIN.I;
			}
		}
	}
}
