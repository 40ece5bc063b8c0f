using System.Collections.Generic;
using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
	/// <summary>
	/// The phone's contacts (XDI.EJ): read through the connection's address client (SDI), one
	/// VLI a record; new contacts get ids from a counter local to this list, as the call log's.
	/// </summary>
	internal class OLI : CUN<VLI, RRP>, SRP
	{
		private XDI owner;

		private int lastId;

		public OLI (XDI owner)
		{
			this.owner = owner;
		}

		protected override bool SA (YMN request, object state)
		{
			base.ListClear ();
			ContactRecord[] records = this.owner.JU.AddressClient.I<ContactRecord> ();
			// As with the call log, no records leaves an empty list and still counts as success.
			if (records != null) {
				foreach (ContactRecord record in records) {
					VLI contact = new VLI (this.owner, record);
					base.ListAdd (contact);
					if (contact.NL > this.lastId)
						this.lastId = contact.NL;
					contact.DH ();
				}
			}
			return true;
		}

		protected override bool PA (YMN request, object state)
		{
			return true;
		}

		public RRP Z ()
		{
			VLI contact = new VLI (this.owner);
			contact.NL = ++this.lastId;
			this.Add (contact);
			return contact;
		}

		/// <summary>
		/// A new contact with its full name, one phone number and one e-mail address.
		/// </summary>
		public RRP Z (string name, string number, string email)
		{
			VLI contact = (VLI)this.Z ();
			contact.ZV = name;
			contact.OO.Z (string.Empty, number);
			contact.VO.Z (string.Empty, email);
			return contact;
		}

		public RRP UQ (int id)
		{
			foreach (RRP contact in (IEnumerable<RRP>)this) {
				if (contact.NL == id) {
					return contact;
				}
			}
			return null;
		}

		/// <summary>
		/// The first contact that has the number among its phone numbers.
		/// </summary>
		public RRP WV (string number)
		{
			foreach (RRP contact in (IEnumerable<RRP>)this) {
				foreach (VMP phone in contact.OO) {
					if (phone.KO == number) {
						return contact;
					}
				}
			}
			return null;
		}

		void SRP.RemoveAt (int index)
		{
			base.RemoveAt (index);
		}

		RRP SRP.this[int index] {
			get { return this[index]; }
		}
	}
}
