/*
 * Abstract bases for device item lists whose update runs inside a YMN operation. The public
 * starters (I, LL) call JU, which wraps the private DeviceRun_Update in an OMN delegate, then
 * start the operation with PL and return it as XJN. DeviceRun_Update calls the subclass work (SA
 * or PA) and records the outcome as sync state: Uptodate on true, Failed on false. RAL and TAL
 * also count update runs. MAL and AAL raise one item-completed event per list element after PA.
 * TAL keeps the same state pattern without being a list.
 */
using System;
using System.Collections.Generic;


namespace A
{
	internal abstract class RAL<T> : List<T>, HIN
	{
		#region Protected Fields (2) 

		protected EIN en;
		/// <summary>
		/// Counts finished update runs, successful or not, and is exposed as SyncVersion.
		/// </summary>
		protected int eo;

		#endregion Protected Fields 

		#region Protected Methods (1) 

		/// <summary>
		/// Subclass work for an update; true means success and sets the state to Uptodate.
		/// </summary>
		protected abstract bool SA(YMN operation, Object state);

		#endregion Protected Methods 

		#region Constructors (1) 

		protected RAL()
			: base()
		{
		}

		#endregion Constructors 

		#region Internal Methods (1) 

		/// <summary>
		/// Builds the operation without starting it and without an item callback; the caller must
		/// start it with PL.
		/// </summary>
		internal YMN JU(ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			YMN result = new YMN(new OMN(DeviceRun_Update), null, callback, state);
			return result;
		}

		#endregion Internal Methods 

		#region Private Methods (1) 

		/// <summary>
		/// The version rises on every run whatever the outcome, so two runs with one failure leave
		/// eo at 2 and en at the last result.
		/// </summary>
		private bool DeviceRun_Update(YMN operation, Object state)
		{
			bool result = SA(operation, state);
			if(result)
				en = EIN.Uptodate;
			else
				en = EIN.Failed;
			eo ++;
			return result;
		}

		#endregion Private Methods 

		#region IDeviceItemList Members
		public XJN I(ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			// The state is set before the operation starts, so SyncState reads inProgress while it
			// runs; the operation is returned whatever PL reports.
			en= EIN.inProgress;
			YMN result = JU(callback, state);
			bool start= result.PL();
			return result;
		}

		public EIN SyncState
		{
			get { return en; }
		}

		public int SyncVersion
		{
			get { return eo; }
		}

		public virtual KIN DL
		{
			get { return KIN.Component; }
		}
		#endregion // IDeviceItemList Members
	}

	/// <summary>
	/// Adds a second update path, PA, that reports a completion event for each list item.
	/// </summary>
	internal abstract class MAL<T> : RAL<T>, FIN, DRN, CIN, HIN
		where T : class
	{
		#region Constructors (1) 

		protected MAL()
			: base()
		{
		}

		#endregion Constructors 

		#region Protected Methods (1) 

		protected abstract bool PA(YMN p0, Object state);

		#endregion Protected Methods 
		#region Internal Methods (1) 

		internal YMN JU(ZALRELIN.Device.SyncCompletedHandler callback, ZALRELIN.Device.SyncItemCompletedHandler itemCallback, Object state)
		{
			YMN result = new YMN(new OMN(DeviceRun_Update), itemCallback, callback, state);
			return result;
		}

		#endregion Internal Methods 

		#region Private Methods (1) 

		private bool DeviceRun_Update(YMN operation, Object state)
		{
			bool result = PA(operation, state);
			// true gives EntryCountDone; false gives Exception unless the operation's ZL flag is
			// set, in which case CancelledByUser. The cast to KMN is evaluated only on false, and
			// it throws InvalidCastException if the operation is not a KMN.
			PRN eReason = result ? PRN.EntryCountDone : (!((KMN)operation).ZL ? PRN.Exception : PRN.CancelledByUser);
			// The handler comes from state through UEL.I, not from the itemCallback given to JU; a
			// null handler means no item events.
			ZALRELIN.Device.SyncItemCompletedHandler handler = UEL.I(state);
			if (handler != null)
			{
				// Every item gets the same reason and SRN.None, plus the operation's TW and WL
				// values.
				foreach (var item in this)
				{
					ZALRELIN.Device.SyncItemCompletedEventArgs e = new ZALRELIN.Device.SyncItemCompletedEventArgs(state, item, eReason, ((KMN)operation).TW, ((KMN)operation).WL, SRN.None);
					handler(operation, e);
				}
			}
			return result;
		}

		#endregion Private Methods 
		#region IDeviceItemList Members

		/// <summary>
		/// Unlike I, this path leaves the sync state unchanged.
		/// </summary>
		public XJN LL(ZALRELIN.Device.SyncCompletedHandler callback, ZALRELIN.Device.SyncItemCompletedHandler itemCallback, Object state)
		{
			YMN result = JU(callback, itemCallback, state);
			bool flag = result.PL();
			return result;
		}

		public XJN LL(ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			return LL(callback, null, state);
		}

		public override KIN DL
		{
			// Reports both the base Component flag and UsedSpace.
			get { return base.DL | KIN.UsedSpace; }
		}

		public virtual UIN WL
		{
			get { return UIN.PropertyIni; }
		}

		#endregion // IDeviceItemList Members
	}

	/// <summary>
	/// Same sync pattern as RAL, built on DataItemList; the version comes from the base AU instead
	/// of a local counter.
	/// </summary>
	internal abstract class JAL<TItem, TData> : ZALRELIN.Device.DataItemList<TItem, TData>, HIN
		where TItem : class, IKQ, TData
	{
		#region Protected Fields (1) 

		protected EIN ep;

		#endregion Protected Fields 

		#region Protected Methods (1) 

		protected abstract bool SA(YMN operation, Object p1);

		#endregion Protected Methods 

		#region Constructors (1) 

		protected JAL()
			: base()
		{
		}

		#endregion Constructors 

		#region Internal Methods (1) 

		internal YMN JU(ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			YMN result = new YMN(new OMN(DeviceRun_Update), null, callback, state);
			return result;
		}

		#endregion Internal Methods 

		#region Private Methods (1) 

		private bool DeviceRun_Update(YMN operation, Object state)
		{
			int version = base.JU();
			bool by = false;
			// A throwing SA still leaves the state at Failed rather than inProgress, and the bare
			// throw keeps the original stack trace.
			try
			{
				by = SA(operation, state);
			}
			catch (Exception)
			{
				ep = EIN.Failed;
				throw;
			}
			if (by)
				ep = EIN.Uptodate;
			else
				ep = EIN.Failed;
			return by;
		}
		#endregion Private Methods 

		#region IDeviceItemList Members

		public XJN I(ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			ep = EIN.inProgress;
			YMN result = JU(callback, state);
			result.PL();
			return result;
		}

		public EIN SyncState
		{
			get { return ep; }
			// Unlike RAL, the state can be assigned from outside.
			set { ep = value; }
		}

		public virtual KIN DL
		{
			get { return KIN.Component; }
		}

		/// <summary>
		/// Explicit interface member, so SyncVersion is reachable only through an HIN reference.
		/// </summary>
		int HIN.SyncVersion
		{
			get { return base.AU; }
		}
		#endregion // IDeviceItemList Members
	}

	internal abstract class AAL<TItem, TData> : JAL<TItem, TData>, FIN, DRN, CIN, HIN
		where TItem : class, IKQ, TData
	{
		#region Protected Methods (1) 

		protected abstract bool PA(YMN p0, Object p1);

		#endregion Protected Methods 

		#region Constructors (1) 

		protected AAL()
			: base()
		{
		}

		#endregion Constructors 

		#region Public Methods (3) 

		/// <summary>
		/// Clears the list and marks it OutOfDate before calling the base JU, returning that call's
		/// int.
		/// </summary>
		public int JU()
		{
			base.ListClear();
			ep = EIN.OutOfDate;
			int reload = base.JU();
			return reload;
		}

		public XJN LL(ZALRELIN.Device.SyncCompletedHandler callback, ZALRELIN.Device.SyncItemCompletedHandler itemCallback, Object state)
		{
			YMN result = JU(callback, itemCallback, state);
			bool flag = result.PL();
			return result;
		}

		public XJN LL(ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			return LL(callback, null, state);
		}

		#endregion Public Methods 

		#region Internal Methods (1) 

		internal YMN JU(ZALRELIN.Device.SyncCompletedHandler callback, ZALRELIN.Device.SyncItemCompletedHandler itemCallback, Object state)
		{
			YMN result = new YMN(new OMN(DeviceRun_Update), itemCallback, callback, state);
			return result;
		}

		#endregion Internal Methods 

		#region Private Methods (1) 

		private bool DeviceRun_Update(YMN operation, Object state)
		{
			bool result = PA(operation, state);
			PRN eReason = result ? PRN.EntryCountDone : (!((KMN)operation).ZL ? PRN.Exception : PRN.CancelledByUser);
			ZALRELIN.Device.SyncItemCompletedHandler handler = UEL.I(state);
			if (handler != null)
			{
				// The explicit foreach cast converts each TData element to TItem; an element that
				// is not a TItem throws InvalidCastException.
				foreach (TItem item in (IEnumerable<TData>)this)
				{
					RKQ itemState = item.WY;
					SRN eStatus;
					// Maps the item's own WY state to the status in its event: trans_done to
					// Update, need_tr to Transfer, need_generate to WaitForThumbnail, anything
					// else to None.
					switch (itemState)
					{
						case RKQ.cr_trans_done:
							eStatus = SRN.Update;
							break;
						case RKQ.cr_need_tr:
							eStatus = SRN.Transfer;
							break;
						case RKQ.cr_need_generate:
							eStatus = SRN.WaitForThumbnail;
							break;
						default:
							eStatus = SRN.None;
							break;
					}
					ZALRELIN.Device.SyncItemCompletedEventArgs e = new ZALRELIN.Device.SyncItemCompletedEventArgs(state, item, eReason, ((KMN)operation).TW, ((KMN)operation).WL, eStatus);
					handler(operation, e);
				}
			}
			return result;
		}

		#endregion Private Methods 

		#region IDeviceItemList Members
		public override KIN DL
		{
			get { return base.DL | KIN.UsedSpace; }
		}

		public virtual UIN WL
		{
			// Differs from MAL, which reports PropertyIni.
			get { return UIN.LinkToEnd; }
		}

		#endregion IDeviceItemList Members
	}

	/// <summary>
	/// Not a list; it keeps the same state and version counter as RAL for an object that syncs as a
	/// whole.
	/// </summary>
	internal abstract class TAL : HIN
	{
		protected EIN eq;
		protected int er;

		#region Protected Methods (1) 

		protected abstract bool SA(YMN operation, Object state);

		#endregion Protected Methods 

		#region Constructors (1) 

		protected TAL()
			: base()
		{
		}

		#endregion Constructors 

		#region Internal Methods (1) 

		internal YMN JU(ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			YMN result = new YMN(new OMN(DeviceRun_Update), null, callback, state);
			return result;
		}

		#endregion Internal Methods 

		#region Private Methods (1) 

		private bool DeviceRun_Update(YMN operation, Object state)
		{
			bool result = SA(operation, state);
			if(result)
				eq = EIN.Uptodate;
			else
				eq = EIN.Failed;
			er ++;
			return result;
		}

		#endregion Private Methods 

		#region Synchronized Members (1) 

		/// <summary>
		/// Runs an update with no completion callback and QYL.I as state. With an enclosing
		/// operation the new one goes to that operation's NB, otherwise it runs through its own OB.
		/// This path does not set eq to inProgress first.
		/// </summary>
		public bool JU(YMN operation)
		{
			YMN result = JU(null, QYL.I);
			if (operation != null)
				return operation.NB(result);
			return result.OB();
		}
		#endregion Synchronized Members 

		#region IDeviceItemList Members
		public XJN I(ZALRELIN.Device.SyncCompletedHandler callback, Object state)
		{
			eq = EIN.inProgress;
			YMN result = JU(callback, state);
			bool start = result.PL();
			return result;
		}

		public EIN SyncState
		{
			get { return eq; }
		}

		public int SyncVersion
		{
			get { return er; }
		}

		public virtual KIN DL
		{
			get { return KIN.Component; }
		}
		#endregion // IDeviceItemList Members
	}
}
