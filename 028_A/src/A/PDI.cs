/*
 * Call-log entry wrapping one CalllogRecord held in QT. One constructor adopts a record read from
 * the device; the other fills the record from call details for a new entry. The properties read
 * and write the record's fields. Times pass through LDI, so the record holds universal time and
 * callers see local time. Duration is kept as seconds.
 */
using System;
namespace A
{
	
	internal class PDI : DWI<ZALRELIN.Device.WinPhone.Serialization.CalllogRecord>, FIP, IKQ, NJP, WRN
	{
		private VDI owner;

		public PDI (VDI owner, ZALRELIN.Device.WinPhone.Serialization.CalllogRecord record)
		{
			this.owner = owner;
			this.QT = record;
		}

		public PDI (VDI owner, string number, System.DateTime time, System.TimeSpan duration, CIP callType)
		{
			this.owner = owner;
			this.QT.Number = number;
			// Stored through LDI.I and read back through LDI.Z in WJ, so a local time given here
			// returns as local.
			this.QT.Time = LDI.I (time);
			// TotalSeconds keeps fractions: a duration of 90.5 seconds is stored as 90.5 and reads
			// back through FN as 00:01:30.5.
			this.QT.Duration = duration.TotalSeconds;
			this.QT.CallType = callType;
			// Entries created here start as read.
			this.QT.Read = true;
		}

		public string CM {
			get {
				return this.QT.Number;
			}
		}

		public System.DateTime WJ {
			get {
				return LDI.Z (this.QT.Time);
			}
		}

		public System.TimeSpan FN {
			get {
				return System.TimeSpan.FromSeconds (this.QT.Duration);
			}
		}

		public CIP FT {
			get {
				return this.QT.CallType;
			}
		}

		public int BJ {
			get {
				return this.QT.ContactId;
			}
		}

		public string GB {
			get {
				return this.QT.ContactName;
			}
		}

		public int NL {
			get {
				return this.QT.Id;
			}
			set {
				this.QT.Id = value;
			}
		}

		public bool PJ {
			get {
				return this.QT.Read;
			}
			set {
				this.QT.Read = value;
			}
		}

		XJN WRN.LL (ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
		{
			return this.LL (itemHandler, state);
		}
	}
}
