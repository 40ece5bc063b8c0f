/*
 * Call-log list for one device owner. SA rebuilds the list from the records in FQI.I, wrapping
 * each in a PDI and tracking the highest record id. Z creates new entries whose ids continue from
 * that maximum. UQ finds an entry by id with a linear scan. Item-level sync through LL is not
 * supported, and the KIP members forward to the base list.
 */
using System;
using System.Collections.Generic;
namespace A
{
	
	internal class ODI : FUN<PDI, FIP>, KIP, ICollection<FIP>, IEnumerable<FIP>, System.Collections.IEnumerable, DRN, CIN, HIN, FIN
	{
		private const string CallLogFileName = "Calllogs.list";

		private VDI owner;

		/// <summary>
		/// Highest id seen so far. It is not lowered when SA clears the list, so ids from Z keep
		/// increasing across syncs. It starts at 0, so the first entry created on a never-synced
		/// log gets id 1.
		/// </summary>
		private int lastId;

		public ODI (VDI owner)
		{
			this.owner = owner;
		}

		protected override bool SA (YMN request, object state)
		{
			base.ListClear ();
			ZALRELIN.Device.WinPhone.Serialization.CalllogRecord[] array = FQI.I;
			if (array != null) {
				ZALRELIN.Device.WinPhone.Serialization.CalllogRecord[] records = array;
				for (int i = 0; i < CQI.I (records); i++) {
					ZALRELIN.Device.WinPhone.Serialization.CalllogRecord record = records[i];
					PDI entry = new PDI (this.owner, record);
					base.ListAdd (entry);
					// For example, records with ids 3, 7 and 5 leave lastId at 7, so the next Z
					// call assigns 8.
					if (entry.NL > this.lastId)
						this.lastId = entry.NL;
					// Called after the entry is in the list and lastId has been updated.
					entry.DH ();
				}
			}
			return true;
		}

		public FIP Z (string number, System.DateTime time, System.TimeSpan duration, CIP callType)
		{
			PDI entry = new PDI (this.owner, number, time, duration, callType);
			// Ids grow per call from the highest id of the synced records.
			entry.NL = ++this.lastId;
			this.Add (entry);
			return entry;
		}

		public FIP UQ (int id)
		{
			// KQI.I is returned when no entry has the id. If ids repeat, the first match in list
			// order wins.
			FIP result = KQI.I;
			using (IEnumerator<FIP> enumerator = ((IEnumerable<FIP>)this).GetEnumerator ()) {
				while (enumerator.MoveNext ()) {
					FIP current = enumerator.Current;
					if (current.NL == id) {
						result = current;
						break;
					}
				}
			}
			return result;
		}

		public XJN LL (ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
		{
			throw new NotSupportedException ();
		}

		public UIN WL {
			get {
				return UIN.WL;
			}
		}

		public XJN LL (ZALRELIN.Device.SyncCompletedHandler handler, object state)
		{
			throw new NotSupportedException ();
		}

		void KIP.RemoveAt (int index)
		{
			base.RemoveAt (index);
		}

		FIP KIP.this[int index] {
			get {
				FIP result = this[index];
				return result;
			}
		}
	}
}
