/*
 * Adds item-level sync to a typed device list. LL builds a request around RunItemSync and starts
 * it at once, while the internal JU overload only builds it so a caller can attach it elsewhere.
 * RunItemSync runs the subclass's PA and turns its outcome into one result code. It then reports
 * that same code for every item in the list, tagging each item by its change state. The
 * parameterless JU empties the list and resets its state to None.
 */
using System.Collections.Generic;
namespace A
{
	internal abstract class CUN<TItem, TBase> : FUN<TItem, TBase>, FIN, DRN, CIN, HIN where TItem : class, IKQ, TBase
	{
		protected CUN ()
		{
		}

		public void JU ()
		{
			base.ListClear ();
			this.syncState = EIN.None;
			// Advances the live-connection counter that FUN exposes as HIN.SyncVersion, so the
			// reset shows up as a new version.
			base.NextLiveConnection ();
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
			bool flag = this.PA (request, state);
			PRN result;
			if (flag) {
				result = PRN.WP;
			}
			 else {
				// Success always gives WP. A failed PA gives QA when the request's ZL is set and
				// LA otherwise.
				if (request.ZL) {
					result = PRN.QA;
				}
				 else {
					result = PRN.LA;
				}
			}
			PRN itemResult = result;
			// The item handler comes from the state object through GQI.I, not from the request.
			// When it yields null, no per-item events are raised.
			ZALRELIN.Device.SyncItemCompletedHandler syncItemCompletedHandler = GQI.I (state);
			if (syncItemCompletedHandler != null) {
				using (IEnumerator<TBase> enumerator = ((IEnumerable<TBase>)this).GetEnumerator ()) {
					while (enumerator.MoveNext ()) {
						TItem item = (TItem)((object)enumerator.Current);
						SRN itemKind;
						// Items whose WY is not Added, Modified or Deleted are reported with
						// SRN.None.
						switch (item.WY) {
						case RKQ.Added:
							itemKind = SRN.Add;
							break;
						case RKQ.Modified:
							itemKind = SRN.Update;
							break;
						case RKQ.Deleted:
							itemKind = SRN.Delete;
							break;
						default:
							itemKind = SRN.None;
							break;
						}
						ZALRELIN.Device.SyncItemCompletedEventArgs e = new ZALRELIN.Device.SyncItemCompletedEventArgs (state, item, itemResult, request.TW, request.WL, itemKind);
						syncItemCompletedHandler (request, e);
					}
				}
			}
			return flag;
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
