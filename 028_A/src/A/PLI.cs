using System.Collections.Generic;
using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
	/// <summary>
	/// The phone's contact groups (XDI.BO), read through the connection's address client like the
	/// contacts; a group's members are the contacts that refer to its id.
	/// </summary>
	internal class PLI : CUN<PLI.GroupEntry, FRP>, XRP
	{
		private XDI owner;

		private int lastId;

		public PLI (XDI owner)
		{
			this.owner = owner;
		}

		protected override bool SA (YMN request, object state)
		{
			base.ListClear ();
			ContactGroupRecord[] records = this.owner.JU.AddressClient.I<ContactGroupRecord> ();
			if (records != null) {
				foreach (ContactGroupRecord record in records) {
					GroupEntry group = new GroupEntry (this.owner, record);
					base.ListAdd (group);
					if (group.NL > this.lastId)
						this.lastId = group.NL;
					group.DH ();
				}
			}
			return true;
		}

		protected override bool PA (YMN request, object state)
		{
			return true;
		}

		/// <summary>
		/// Ids count up from the highest id seen among loaded and added groups.
		/// </summary>
		public FRP Z ()
		{
			GroupEntry group = new GroupEntry (this.owner, new ContactGroupRecord ());
			group.NL = ++this.lastId;
			this.Add (group);
			return group;
		}

		public FRP Z (string name)
		{
			FRP group = this.Z ();
			group.IB = name;
			return group;
		}

		public FRP UQ (int id)
		{
			foreach (FRP group in (IEnumerable<FRP>)this) {
				if (group.NL == id) {
					return group;
				}
			}
			return null;
		}

		/// <summary>
		/// Case-sensitive exact name; the first match or null.
		/// </summary>
		public FRP UQ (string name)
		{
			foreach (FRP group in (IEnumerable<FRP>)this) {
				if (group.IB == name) {
					return group;
				}
			}
			return null;
		}

		void XRP.RemoveAt (int index)
		{
			base.RemoveAt (index);
		}

		FRP XRP.this[int index] {
			get { return this[index]; }
		}

		/// <summary>
		/// One group backed by its record.
		/// </summary>
		internal class GroupEntry : DWI<ContactGroupRecord>, FRP
		{
			private XDI owner;

			public GroupEntry ()
			{
			}

			public GroupEntry (XDI owner, ContactGroupRecord record)
			{
				this.owner = owner;
				this.QT = record;
			}

			public int NL {
				get { return this.QT.Id; }
				set { this.QT.Id = value; }
			}

			public string IB {
				get { return this.QT.Name; }
				set { this.QT.Name = value; }
			}

			public string HP {
				get { return this.QT.Note; }
				set { this.QT.Note = value; }
			}

			/// <summary>
			/// Kept on this object only; the record has no place for it.
			/// </summary>
			public int ZP { get; set; }

			/// <summary>
			/// Worked out on each read: every contact with a reference to this group's id, once.
			/// </summary>
			public RRP[] TP {
				get {
					List<RRP> members = new List<RRP> ();
					foreach (RRP contact in (IEnumerable<RRP>)this.owner.EJ) {
						foreach (QMP reference in contact.BO) {
							if (reference.EO == this.NL) {
								members.Add (contact);
								break;
							}
						}
					}
					return members.ToArray ();
				}
			}

			public string MV {
				get { return this.QT.AccountName; }
				set { this.QT.AccountName = value; }
			}

			public string JV {
				get { return this.QT.AccountType; }
				set { this.QT.AccountType = value; }
			}
		}
	}
}
