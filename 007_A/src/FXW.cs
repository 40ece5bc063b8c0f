/*
 * Keeps the device's contacts as a list of KXW wrappers over stored contact records. Loading (SA)
 * rebuilds the list from the stored contact records and accepts each wrapper's state. It also
 * registers the stored groups in device.BO and adds one local account to device.CT. New contacts
 * get ids above the highest one seen, and lookups scan the list by id or by phone number.
 */
namespace A
{
	using System.Collections.Generic;
	using ZALRELIN.Device;

	class FXW : AAL<KXW, RRP>, SRP
	{
		const string ListFileName = "Contacts.list";
		LXW device;
		int lastId;

		public FXW(LXW device)
		{
			this.device = device;
		}

		#region AAL<KXW,RRP> Methods

		protected override bool SA(YMN session, object state)
		{
			ListClear();
			ZALRELIN.Device.WinPhone.Serialization.ContactRecord[] records = device.JU.JW.DW<ZALRELIN.Device.WinPhone.Serialization.ContactRecord>();
			if (records != null)
			{
				foreach (ZALRELIN.Device.WinPhone.Serialization.ContactRecord record in records)
				{
					KXW contact = new KXW(device, record);
					ListAdd(contact);
					// DH runs after ListAdd, so each loaded contact and its property lists start
					// with no pending changes.
					contact.DH();
					// Tracks the highest loaded id for Z: loaded ids 3, 7 and 5 leave lastId at 7,
					// and the next new contact gets 8.
					if (contact.NL > lastId) lastId = contact.NL;
				}
			}
			ZALRELIN.Device.WinPhone.Serialization.ContactGroupRecord[] groupRecords = device.JU.JW.DW<ZALRELIN.Device.WinPhone.Serialization.ContactGroupRecord>();
			foreach (ZALRELIN.Device.WinPhone.Serialization.ContactGroupRecord record in groupRecords)
			{
				UXW group = new UXW(device, record);
				// Groups read here get MV and JV from the same CNW.I(188) value that the account
				// added below is built with.
				group.MV = CNW.I(188);
				group.JV = CNW.I(188);
				device.BO.Add(group);
				group.DH();
			}
			CRP account = new BackupDevice.Account(CNW.I(188), CNW.I(209), URP.Local, true);
			device.CT.Add(account);
			return true;
		}

		protected override bool PA(YMN session, object state)
		{
			return true;
		}

		#endregion

		public KXW Z()
		{
			KXW contact = new KXW(device);
			// New ids come from lastId, which loading raises to the highest loaded id.
			contact.NL = ++lastId;
			Add(contact);
			return contact;
		}

		#region SRP Members

		RRP SRP.Z()
		{
			return Z();
		}

		public RRP Z(string givenName, string middleName, string familyName)
		{
			KXW contact = Z();
			contact.AV = givenName;
			contact.TV = middleName;
			contact.HV = familyName;
			return contact;
		}

		public RRP UQ(int id)
		{
			foreach (RRP contact in (IEnumerable<RRP>)this)
			{
				if (contact.NL == id)
				{
					return contact;
				}
			}
			return null;
		}

		/// <summary>
		/// Scans contacts in list order, and each contact's phone numbers in their order, returning
		/// the first contact with any number that CEN.WL matches against phoneNumber, or null when
		/// none matches.
		/// </summary>
		public RRP WV(string phoneNumber)
		{
			using (IEnumerator<RRP> contacts = ((IEnumerable<RRP>)this).GetEnumerator())
			{
				while (contacts.MoveNext())
				{
					KXW contact = (KXW)contacts.Current;
					using (IEnumerator<VMP> numbers = ((IEnumerable<VMP>)contact.OO).GetEnumerator())
					{
						while (numbers.MoveNext())
						{
							VMP number = numbers.Current;
							if (CEN.WL(number.KO, phoneNumber, false))
							{
								return contact;
							}
						}
					}
				}
			}
			return null;
		}

		void SRP.RemoveAt(int index)
		{
			this.RemoveAt(index);
		}

		RRP SRP.this[int index]
		{
			get
			{
				return this[index];
			}
		}

		#endregion

	}
}
