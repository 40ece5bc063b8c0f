/*
 * Call-log service for one device. It owns the ODI list and exposes it through TB. SW starts a
 * request whose step clears that list, marks it Completed and advances its live-connection
 * counter, so the list's sync version changes. XW and HB always throw NotSupportedException, and
 * handlers added to ZB are discarded.
 */
using System;
namespace A
{
	
	internal class VDI : YIP
	{
		
		private ODI callLogs;

		
		private WmRapiConnection device;

		public VDI (WmRapiConnection device)
		{
			this.device = device;
			// The list gets this instance as owner, and passes it to each PDI entry it creates.
			this.callLogs = new ODI (this);
		}

		public XJN SW (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			YMN request = new YMN (new OMN (ResetCallLogs), null, handler, state);
			request.PL ();
			return request;
		}

		private bool ResetCallLogs (YMN request, object state)
		{
			// The list is emptied before it is marked Completed and the counter is advanced, so
			// the new version and Completed state both apply to an empty list.
			this.callLogs.ListClear ();
			this.callLogs.SyncState = EIN.Completed;
			this.callLogs.NextLiveConnection ();
			return true;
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

		public KIP TB {
			get {
				return this.callLogs;
			}
		}

		public XJN HB (ZALRELIN.Device.SyncCompletedHandler handler)
		{
			throw new NotSupportedException ();
		}

		public event UIP ZB {
			add {
			}
			remove {
			}
		}

		public EIP TW {
			get {
				return EIP.HC;
			}
		}
	}
}
