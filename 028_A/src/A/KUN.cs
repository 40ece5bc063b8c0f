/*
 * Adds item-level sync to the plain list base EUN. LL builds a request around RunItemSync and
 * starts it, while the internal JU overload only builds it. RunItemSync runs the subclass's PA and
 * turns the outcome into one result code. It reports that code for every list item through the
 * handler found from the state object. Items here carry no change state, so each is reported with
 * SRN.None.
 */
namespace A
{
	internal abstract class KUN<TItem> : EUN<TItem>, FIN, DRN, CIN, HIN where TItem : class
	{
		protected KUN ()
		{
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
				// For example, PA returning false with ZL set gives QA; with ZL clear it gives LA.
				result = (request.ZL ? PRN.QA : PRN.LA);
			}
			PRN itemResult = result;
			ZALRELIN.Device.SyncItemCompletedHandler syncItemCompletedHandler = GQI.I (state);
			if (syncItemCompletedHandler != null) {
				// Events fire after PA returns, for whatever items the list holds then; an empty
				// list raises none. A handler that adds or removes items makes the List enumerator
				// throw.
				foreach (TItem current in this) {
					ZALRELIN.Device.SyncItemCompletedEventArgs e = new ZALRELIN.Device.SyncItemCompletedEventArgs (state, current, itemResult, request.TW, request.WL, SRN.None);
					syncItemCompletedHandler (request, e);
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
