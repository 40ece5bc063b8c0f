using System;

namespace A
{
	/// <summary>
	/// The phone's storage figures (WmRapiConnection.QW): system, phone and card storage, and the folder that new media files go to (JU) once a download has run.
	/// Written to fail plainly: no file shows how a Windows Phone's storage is read.
	/// </summary>
	internal class QQI : MTP
	{
		private WmRapiConnection device;

		public QQI (WmRapiConnection device)
		{
			this.device = device;
		}

		public EIN SyncState
		{
			get { throw Missing (); }
		}

		public string JU
		{
			get { throw Missing (); }
		}

		JTP MTP.NQ { get { throw Missing(); } }
		JTP MTP.QA { get { throw Missing(); } }
		JTP MTP.BA { get { throw Missing(); } }
		event System.EventHandler MTP.VA { add { } remove { } }
		int HIN.SyncVersion { get { throw Missing(); } }
		KIN HIN.DL { get { throw Missing(); } }
		XJN HIN.I(ZALRELIN.Device.SyncCompletedHandler handler, object state) { throw Missing(); }

		private static Exception Missing ()
		{
			return new NotSupportedException ("QQI: no file shows how a Windows Phone's storage is read.");
		}
	}
}
