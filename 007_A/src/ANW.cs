/*
 * Presents a BlackBerry device record. Its info fields come from DeviceInfoField, and extra
 * key/value properties sit in a YSP filled at construction. A sync wraps the private RunSync in a
 * YMN. RunSync sets DisplayName and Manufacturer from the CPW connection and a CNW lookup, then
 * raises SH. SH and XH subscriptions use lock-free compare-and-swap loops, and VH maps
 * OSVersionCode to and from System.Version.
 */
using System;
using System.Threading;

namespace A
{
	internal class ANW : ZALRELIN.Device.BlackBerry.DeviceInfoField, OXP, HIN
	{
		private CPW connection;
		protected YSP properties;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private MXP batteryStatus;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private EIN syncState;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int syncVersion;
		private ZALRELIN.Device.SyncCompletedHandler syncCompleted;
		private EventHandler changed;
		public MXP BatteryStatus
		{
			get
			{
				return this.batteryStatus;
			}
			private set
			{
				this.batteryStatus = value;
			}
		}
		public XXP BH
		{
			get
			{
				return this.properties;
			}
		}
		public event ZALRELIN.Device.SyncCompletedHandler SH
		{
			add
			{
				// Retries until no other thread has replaced the delegate between the read and the
				// swap, so concurrent subscribers are never lost; the remove accessor and XH use
				// the same loop.
				ZALRELIN.Device.SyncCompletedHandler syncCompletedHandler = this.syncCompleted;
				ZALRELIN.Device.SyncCompletedHandler syncCompletedHandler2;
				do
				{
					syncCompletedHandler2 = syncCompletedHandler;
					syncCompletedHandler = Interlocked.CompareExchange<ZALRELIN.Device.SyncCompletedHandler>(ref this.syncCompleted, (ZALRELIN.Device.SyncCompletedHandler)Delegate.Combine(syncCompletedHandler2, value), syncCompletedHandler);
				}
				while ((object)syncCompletedHandler != (object)syncCompletedHandler2);
			}
			remove
			{
				ZALRELIN.Device.SyncCompletedHandler syncCompletedHandler = this.syncCompleted;
				ZALRELIN.Device.SyncCompletedHandler syncCompletedHandler2;
				do
				{
					syncCompletedHandler2 = syncCompletedHandler;
					syncCompletedHandler = Interlocked.CompareExchange<ZALRELIN.Device.SyncCompletedHandler>(ref this.syncCompleted, (ZALRELIN.Device.SyncCompletedHandler)Delegate.Remove(syncCompletedHandler2, value), syncCompletedHandler);
				}
				while ((object)syncCompletedHandler != (object)syncCompletedHandler2);
			}
		}
		public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			YMN operation = this.JU(handler, state);
			bool started = operation.PL();
			return operation;
		}
		/// <summary>
		/// Only creates the YMN with RunSync as its work delegate plus the caller's handler and
		/// state; it does not call PL.
		/// </summary>
		public YMN JU(ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			return new YMN(new OMN(this.RunSync), null, handler, state);
		}
		private bool RunSync(YMN operation, object state)
		{
			// Info is loaded before the event fires, so SH subscribers see the updated DisplayName
			// and Manufacturer.
			this.LoadInfo();
			this.OnSyncCompleted(operation.YV(true));
			return true;
		}
		private void LoadInfo()
		{
			// Without VW, DisplayName keeps its previous value; otherwise a path ending in
			// Phone.bak gives Phone.
			if (this.connection.VW != null)
			{
				this.DisplayName = System.IO.Path.GetFileNameWithoutExtension(this.connection.VW.OB);
			}
			this.Manufacturer = CNW.I(188);
		}
		private void OnSyncCompleted(ZALRELIN.Device.SyncCompletedEventArgs e)
		{
			// Copying to a local means that an unsubscribe on another thread, between the null
			// check and the call, cannot make the invoke hit null.
			ZALRELIN.Device.SyncCompletedHandler syncCompletedHandler = this.syncCompleted;
			if (syncCompletedHandler != null)
			{
				syncCompletedHandler(this, e);
			}
		}
		private void OnChanged(EventArgs e)
		{
			EventHandler eventHandler = this.changed;
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}
		public bool LE()
		{
			return false;
		}
		public EIN SyncState
		{
			get
			{
				return this.syncState;
			}
			private set
			{
				this.syncState = value;
			}
		}
		public int SyncVersion
		{
			get
			{
				return this.syncVersion;
			}
			private set
			{
				this.syncVersion = value;
			}
		}
		public HOB PH
		{
			get
			{
				return HOB.BlackBerry;
			}
			set
			{
			}
		}
		public KIN DL
		{
			get
			{
				return KIN.Component;
			}
		}
		public event NXP NH
		{
			add
			{
			}
			remove
			{
			}
		}
		public Version VH
		{
			get
			{
				// OSVersionCode starts null because the constructor never sets it, and the Version
				// constructor throws until it holds text like 7.1.
				return new Version(this.OSVersionCode);
			}
			set
			{
				// ToString(2) keeps only major and minor, so setting 7.1.0.1234 stores 7.1, and
				// reading VH then returns 7.1 without build or revision.
				this.OSVersionCode = value.ToString(2);
			}
		}
		public event EventHandler XH
		{
			add
			{
				EventHandler eventHandler = this.changed;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.changed, (EventHandler)Delegate.Combine(eventHandler2, value), eventHandler);
				}
				while ((object)eventHandler != (object)eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.changed;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.changed, (EventHandler)Delegate.Remove(eventHandler2, value), eventHandler);
				}
				while ((object)eventHandler != (object)eventHandler2);
			}
		}
		/// <summary>
		/// Seeds five YSP entries keyed by CNW.I lookups; two values are empty, and two reuse the
		/// CNW.I(188) value that LoadInfo later gives to Manufacturer.
		/// </summary>
		public ANW(CPW connection)
		{
			YSP ySP = new YSP();
			ySP.Add(CNW.I(612), CNW.I(188));
			ySP.Add(CNW.I(635), string.Empty);
			ySP.Add(CNW.I(656), string.Empty);
			ySP.Add(CNW.I(667), CNW.I(188));
			ySP.Add(CNW.I(692), CNW.I(717));
			this.properties = ySP;
			this.connection = connection;
			this.Model = string.Empty;
			this.Manufacturer = string.Empty;
		}
		public void QH(TOB settings)
		{
		}
	}
}
