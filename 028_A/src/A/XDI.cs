using System;
namespace A
{
	internal class XDI : WRP, HIN
	{
		
		private WmRapiConnection device;

		
		private OLI srpItems;

		
		private PLI xrpItems;

		
		private ILI nrpItems;

		
		private XLI brpItems;

		
		private EIN syncState;

		
		private int syncVersion;

		public XDI (WmRapiConnection device)
		{
			this.device = device;
			this.srpItems = new OLI (this);
			this.xrpItems = new PLI (this);
			this.nrpItems = new ILI (this);
			this.brpItems = new XLI (this);
		}

		public SRP EJ {
			get {
				return this.srpItems;
			}
		}

		public XRP BO {
			get {
				return this.xrpItems;
			}
		}

		public NRP CT {
			get {
				return this.nrpItems;
			}
		}

		public BRP UT {
			get {
				return this.brpItems;
			}
		}

		public IRP FB {
			get {
				return IRP.I;
			}
		}

		public XJN I (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			// The sequence gets OnSyncCompleted alongside the caller's handler, so syncState is
			// updated when the sequence finishes.
			QAN sequence = new QAN (new ZALRELIN.Device.SyncCompletedHandler (this.OnSyncCompleted), handler, null, state);
			// Only brpItems and srpItems join the sequence; xrpItems and nrpItems are not synced
			// here.
			sequence.YV (this.brpItems.JU (null, YQI.I));
			sequence.YV (this.srpItems.JU (null, YQI.I));
			((YMN)sequence).PL ();
			return sequence;
		}

		private void OnSyncCompleted (object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
		{
			// Any result other than WP counts as failure.
			if (e.Result == PRN.WP) {
				this.syncState = EIN.Completed;
			}
			 else {
				this.syncState = EIN.Failed;
			}
		}

		public XJN SW (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			// Two lists are emptied with Clear and two with ListClear, the clearing call each list
			// type provides.
			this.nrpItems.Clear ();
			this.srpItems.ListClear ();
			this.xrpItems.ListClear ();
			this.brpItems.Clear ();
			this.syncState = EIN.Completed;
			this.syncVersion++;
			return new VJN (true, handler, state);
		}

		public XJN XW (SJP mode, ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			throw new NotSupportedException ();
		}

		public WmRapiConnection JU {
			get {
				return this.device;
			}
		}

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

		public KIN DL {
			get {
				return KIN.Task;
			}
		}
	}
}
