using System;

namespace A
{
	/// <summary>
	/// The phone's photo service (WmRapiConnection.HL, photos as in 005 and 003).
	/// Written to fail plainly: no file shows how a Windows Phone's photos are read.
	/// </summary>
	internal class AWI : XAP
	{
		private WmRapiConnection device;

		public AWI (WmRapiConnection device)
		{
			this.device = device;
		}

		MAP XAP.HZ { get { throw Missing(); } }
		int XAP.QR { get { throw Missing(); } }
		HJP PNP.LR { get { throw Missing(); } }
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
			return new NotSupportedException ("AWI: no file shows how a Windows Phone's photos are read.");
		}
	}
}
