using System;

namespace A
{
	/// <summary>
	/// The playlists of the phone's media (QWI.DX), which QWI empties and syncs after a download.
	/// Written to fail plainly: no file shows how a Windows Phone's playlists are read.
	/// </summary>
	internal class XWI : YJP
	{
		private QWI owner;

		public XWI (QWI owner)
		{
			this.owner = owner;
		}

		public void Clear ()
		{
			throw Missing ();
		}

		public XJN I (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			throw Missing ();
		}

		EJP YJP.this[int I] { get { throw Missing(); } }
		EJP YJP.Z(string I) { throw Missing(); }
		EJP YJP.UQ(object I) { throw Missing(); }
		bool YJP.CI(EJP I) { throw Missing(); }
		bool YJP.UI(EJP I) { throw Missing(); }
		void YJP.RemoveAt(int index) { throw Missing(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { throw Missing(); }
		EIN HIN.SyncState { get { throw Missing(); } }
		int HIN.SyncVersion { get { throw Missing(); } }
		KIN HIN.DL { get { throw Missing(); } }
		XJN DRN.LL(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state) { throw Missing(); }
		XJN FIN.LL(ZALRELIN.Device.SyncCompletedHandler handler, object state) { throw Missing(); }
		int System.Collections.ICollection.Count { get { throw Missing(); } }
		object System.Collections.ICollection.SyncRoot { get { throw Missing(); } }
		bool System.Collections.ICollection.IsSynchronized { get { throw Missing(); } }
		void System.Collections.ICollection.CopyTo(System.Array array, int index) { throw Missing(); }
		UIN CIN.WL { get { throw Missing(); } }

		private static Exception Missing ()
		{
			return new NotSupportedException ("XWI: no file shows how a Windows Phone's playlists are read.");
		}
	}
}
