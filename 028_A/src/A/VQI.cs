using System;

namespace A
{
	/// <summary>
	/// The phone's second media list (WmRapiConnection.GL).
	/// Written to fail plainly: no file shows how this list is read from a Windows Phone.
	/// </summary>
	internal class VQI : UJP
	{
		private WmRapiConnection device;

		public VQI (WmRapiConnection device)
		{
			this.device = device;
		}

		QAP UJP.HZ { get { throw Missing(); } }
		int UJP.EN { get { throw Missing(); } }
		EIN HIN.SyncState { get { throw Missing(); } }
		int HIN.SyncVersion { get { throw Missing(); } }
		KIN HIN.DL { get { throw Missing(); } }
		XJN HIN.I(ZALRELIN.Device.SyncCompletedHandler handler, object state) { throw Missing(); }
		XJN DRN.LL(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state) { throw Missing(); }
		string[] XNP.JW { get { throw Missing(); } }
		JXP XNP.AW { get { throw Missing(); } }
		NNP XNP.TW { get { throw Missing(); } }
		XJN FIN.LL(ZALRELIN.Device.SyncCompletedHandler handler, object state) { throw Missing(); }
		UIN CIN.WL { get { throw Missing(); } }

		private static Exception Missing ()
		{
			return new NotSupportedException ("VQI: no file shows how this list is read from a Windows Phone.");
		}
	}
}
