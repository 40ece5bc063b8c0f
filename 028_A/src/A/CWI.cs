using System;

namespace A
{
	/// <summary>
	/// The phone's messages (WmRapiConnection.TL), as the other version's message provider (ZALRELIN/Device/WinPhone/CWI.cs) has them: conversations, no call-log messages, no sending.
	/// Written to fail plainly: the conversations come from a message cache that no file holds.
	/// </summary>
	internal class CWI : ZAP
	{
		private WmRapiConnection device;

		private ThreadList threads;

		public CWI (WmRapiConnection device)
		{
			this.device = device;
			this.threads = new ThreadList ();
		}

		/// <summary>
		/// No message is sent through the provider: no job, no message.
		/// </summary>
		public DTP YR (string path, string name, LTP kind, ZALRELIN.Device.SyncCompletedHandler handler, out XJN job)
		{
			job = null;
			return null;
		}

		/// <summary>
		/// The messages of all conversations together.
		/// </summary>
		public int UR
		{
			get
			{
				int count = 0;
				foreach (FAP thread in this.threads)
				{
					count += thread.IG.Count;
				}
				return count;
			}
		}

		public KAP OG
		{
			get { return this.threads; }
		}

		/// <summary>
		/// Call-log messages are not offered here.
		/// </summary>
		public EAP SG
		{
			get { return null; }
		}

		public event GAP QM;

		CAP ZAP.TW { get { throw Missing(); } }

		private static Exception Missing ()
		{
			return new NotSupportedException ("CWI: the conversations come from a message cache that no file holds.");
		}

		/// <summary>
		/// The conversations.
		/// </summary>
		private class ThreadList : KAP
		{
			FAP KAP.this[int I] { get { throw Missing(); } }
			FAP KAP.Z(int I) { throw Missing(); }
			FAP KAP.Z(int I, string[] Z, System.DateTime DL) { throw Missing(); }
			FAP KAP.UQ(int I) { throw Missing(); }
			FAP KAP.UQ(string[] I) { throw Missing(); }
			void KAP.Clear() { throw Missing(); }
			bool KAP.UI(FAP I) { throw Missing(); }
			void KAP.RemoveAt(int index) { throw Missing(); }
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { throw Missing(); }
			EIN HIN.SyncState { get { throw Missing(); } }
			int HIN.SyncVersion { get { throw Missing(); } }
			KIN HIN.DL { get { throw Missing(); } }
			XJN HIN.I(ZALRELIN.Device.SyncCompletedHandler handler, object state) { throw Missing(); }
			XJN DRN.LL(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state) { throw Missing(); }
			XJN FIN.LL(ZALRELIN.Device.SyncCompletedHandler handler, object state) { throw Missing(); }
			int System.Collections.ICollection.Count { get { throw Missing(); } }
			object System.Collections.ICollection.SyncRoot { get { throw Missing(); } }
			bool System.Collections.ICollection.IsSynchronized { get { throw Missing(); } }
			void System.Collections.ICollection.CopyTo(System.Array array, int index) { throw Missing(); }
			UIN CIN.WL { get { throw Missing(); } }
		}
	}
}
