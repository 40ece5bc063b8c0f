/*
 * Top-level message store holding the session, an APN collection of entries and a default EPN with
 * index 0 and an empty name. YR sends new messages through the default entry's history. UR uses
 * that history's count once its sync has completed and otherwise sums the counts across all
 * entries. The recovery members return null, and QM subscribers receive whatever OnChanged raises.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
	internal class KPN : ZAP
	{
		#region Private Fields

		private YMP session;
		private const CAP DefaultSyncType = CAP.Normal;

		private APN entries;

		private EPN defaultEntry;

		private GAP changed;

		#endregion

		#region Constructors

		public KPN(YMP session)
		{
			this.session = session;
			this.entries = new APN(this);
			this.defaultEntry = new EPN(this, 0, string.Empty, true);
		}

		#endregion

		#region ISyncProvider Members

		public DTP YR(string name, string alias, LTP kind, ZALRELIN.Device.SyncCompletedHandler handler, out XJN result)
		{
			// Name and alias must both be non-empty. Otherwise result is null and nothing is
			// created or started.
			if (string.IsNullOrEmpty(name) == false && string.IsNullOrEmpty(alias) == false)
			{
				GPN item = this.defaultEntry.IG.Z(kind, name, alias);
				result = item.JU(handler, null);
				return item;
			}
			else
			{
				result = null;
			}

			return null;
		}
		#endregion

		#region ISyncRecovery Members

		public XJN SW(ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			return null;
		}

		public XJN XW(SJP item, ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			return null;
		}

		public XJN NW(SJP item, ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			return null;
		}

		private void OnChanged(YAP args)
		{
			// The delegate is copied to a local before the null check, so a handler removed on
			// another thread between the check and the call cannot cause a null invoke.
			GAP handler = this.changed;

			if (handler != null)
			{
				handler(this, args);
			}
		}

		#endregion

		#region Public Properties

		public int UR
		{
			get
			{
				// A completed default history is used on its own. Otherwise every entry is cast to
				// EPN and its history count added, so a non-EPN entry would throw.
				if (this.defaultEntry.IG.SyncState == EIN.Completed)
				{
					return this.defaultEntry.IG.Count;
				}

				int total = 0;

				foreach (FAP item in (IEnumerable<FAP>)this.entries)
				{
					EPN entry = (EPN)item;
					total += entry.IG.Count;
				}

				return total;
			}
		}

		#endregion


		#region Internal Properties

		public YMP JU
		{
			get
			{
				return this.session;
			}
		}

		#endregion

		KAP ZAP.OG
		{
			get
			{
				return this.entries;
			}
		}

		public KAP OG
		{
			get
			{
				return this.entries;
			}
		}

		EAP ZAP.SG
		{
			get
			{
				return this.defaultEntry.IG;
			}
		}

		public HPN SG
		{
			get
			{
				return this.defaultEntry.IG;
			}
		}
		public CAP TW
		{
			get
			{
				return KPN.DefaultSyncType;
			}
		}

		#region INotifyDataStoreChanged Members

		public event GAP QM
		{
			// Lock-free add: combines the current list with the new handler and publishes the
			// result with CompareExchange. It retries when another thread changed the field in
			// between, and remove follows the same loop with Delegate.Remove.
			add
			{
				GAP handler = this.changed;
				GAP prev;
				do
				{
					prev = handler;
					GAP value2 = (GAP)Delegate.Combine(prev, value);
					handler = System.Threading.Interlocked.CompareExchange<GAP>(ref this.changed, value2, prev);
				}
				while (handler != prev);
			}
			remove
			{
				GAP handler = this.changed;
				GAP prev;
				do
				{
					prev = handler;
					GAP value2 = (GAP)Delegate.Remove(prev, value);
					handler = System.Threading.Interlocked.CompareExchange<GAP>(ref this.changed, value2, prev);
				}
				while (handler != prev);
			}
		}

		#endregion
	}

}
