/*
 * Wraps one stored contact record (MX) and exposes its fields, converting the two time fields
 * through LDI. Each multi-valued part, such as phone numbers, emails, addresses, groups or dates,
 * lives in its own list, and each entry in a list wraps one property record. Loading fills these
 * lists from the record's arrays; reading QT writes the lists' records back into those arrays, and
 * DH accepts changes on the contact and on every list. The nested generic types build up the
 * entries (id, then name, then value) and the lists (lookup by id, then by name, then by name with
 * a value).
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using ZALRELIN.Device;
	using MX = ZALRELIN.Device.WinPhone.Serialization.ContactRecord;
	partial class KXW : HNW<MX>, RRP
	{

		/// <summary>
		/// Group entries reach the device's group list through this field to resolve their names.
		/// </summary>
		LXW device;

		MXW groups;
		TXW phoneNumbers, emails, websites, sips;
		HXW imAddresses;
		ZXW addresses;
		YXW organizations;
		EXW dates;
		GXW nickNames, notes;

		public KXW(LXW device)
		{
			this.device = device;
			// Only the group list gets the contact, because group entries look up their names
			// through it.
			groups = new MXW(this);
			emails = new TXW();
			phoneNumbers = new TXW();
			imAddresses = new HXW();
			sips = new TXW();
			addresses = new ZXW();
			organizations = new YXW();
			websites = new TXW();

			nickNames = new GXW();
			notes = new GXW();
			dates = new EXW();

			JU();
		}

		public KXW(LXW device, MX record)
			: this(device)
		{
			// The record is set first; the loops below wrap each of its property records, and from
			// then on QT rebuilds those arrays from the lists.
			this.QT = record;
			foreach (MX.GroupPropertyRecord property in record.Groups)
			{
				// groups.Z adds through MXW.Add, so each loaded group entry is tied to this
				// contact.
				PXW item = groups.Z();
				item.QT = property;
			}
			foreach (MX.NormalPropertyRecord property in record.Emails)
			{
				VXW item = emails.Z();
				item.QT = property;
			}
			foreach (MX.NormalPropertyRecord property in record.PhoneNumbers)
			{
				VXW item = phoneNumbers.Z();
				item.QT = property;
			}
			foreach (MX.IMAddressPropertyRecord property in record.IMAddresses)
			{
				SXW item = imAddresses.Z();
				item.QT = property;
			}
			foreach (MX.NormalPropertyRecord property in record.Sips)
			{
				VXW item = sips.Z();
				item.QT = property;
			}
			foreach (MX.AddressPropertyRecord property in record.Addresses)
			{
				XXW item = addresses.Z();
				item.QT = property;
			}
			foreach (MX.OrganizationPropertyRecord property in record.Organizations)
			{
				NXW item = organizations.Z();
				item.QT = property;
			}
			foreach (MX.NormalPropertyRecord property in record.Websites)
			{
				VXW item = websites.Z();
				item.QT = property;
			}
			foreach (MX.StringPropertyRecord property in record.NickNames)
			{
				OXW item = nickNames.Z();
				item.QT = property;
			}
			foreach (MX.StringPropertyRecord property in record.Notes)
			{
				OXW item = notes.Z();
				item.QT = property;
			}
			foreach (MX.DatePropertyRecord property in record.Dates)
			{
				IXW item = dates.Z();
				item.QT = property;
			}
		}

		/// <summary>
		/// For the kinds QO, XL and Z, CG() runs only while WY equals RKQ.CI; every other kind is
		/// ignored.
		/// </summary>
		private void JU(object sender, HKQ e)
		{
			switch (e.I)
			{
				case MKQ.QO:
				case MKQ.XL:
				case MKQ.Z:
					if (this.WY == RKQ.CI)
					{
						CG();
					}
					break;
			}
		}

		#region Override Methods

		public override MX QT
		{
			get
			{
				// Every read replaces all eleven property arrays on the base record with what
				// GetRecords returns from the matching list. Because each scalar property below
				// (AV, NL, FV and the rest) reads or writes through this getter, each such access
				// rebuilds all eleven arrays as well.
				MX record = base.QT;
				record.Groups = groups.GetRecords<MX.GroupPropertyRecord>();
				record.Emails = emails.GetRecords<MX.NormalPropertyRecord>();
				record.PhoneNumbers = phoneNumbers.GetRecords<MX.NormalPropertyRecord>();
				record.IMAddresses = imAddresses.GetRecords<MX.IMAddressPropertyRecord>();
				record.Sips = sips.GetRecords<MX.NormalPropertyRecord>();
				record.Addresses = addresses.GetRecords<MX.AddressPropertyRecord>();
				record.Organizations = organizations.GetRecords<MX.OrganizationPropertyRecord>();
				record.Websites = websites.GetRecords<MX.NormalPropertyRecord>();
				record.NickNames = nickNames.GetRecords<MX.StringPropertyRecord>();
				record.Notes = notes.GetRecords<MX.StringPropertyRecord>();
				record.Dates = dates.GetRecords<MX.DatePropertyRecord>();
				return record;
			}
		}

		public override void DH()
		{
			// The contact's own state is accepted first, then every property list, so no list
			// keeps pending changes; FXW calls this right after it loads a contact.
			base.DH();
			groups.AcceptChanges();
			emails.AcceptChanges();
			phoneNumbers.AcceptChanges();
			imAddresses.AcceptChanges();
			sips.AcceptChanges();
			addresses.AcceptChanges();
			organizations.AcceptChanges();
			websites.AcceptChanges();
			nickNames.AcceptChanges();
			notes.AcceptChanges();
			dates.AcceptChanges();
		}

		#endregion

		#region DataItem Members

		public string AV
		{
			get { return QT.GivenName; }
			set { QT.GivenName = value; }
		}

		public string TV
		{
			get { return QT.MiddleName; }
			set { QT.MiddleName = value; }
		}

		public string HV
		{
			get { return QT.FamilyName; }
			set { QT.FamilyName = value; }
		}

		public string GV
		{
			get { return QT.FormalName; }
			set { QT.FormalName = value; }
		}

		public byte[] EV
		{
			get { return QT.PictureData; }
			set { QT.PictureData = value; }
		}

		public string YV
		{
			get { return QT.Picture; }
			set { QT.Picture = value; }
		}

		public string KV
		{
			get { return QT.RingTone; }
			set { QT.RingTone = value; }
		}

		public DateTime FV
		{
			// The record keeps times in its own form; LDI converts both ways, so the setter stores
			// the converted value, not the DateTime.
			get { return LDI.Z(QT.CreateTime); }
			set { QT.CreateTime = LDI.I(value); }
		}

		/// <summary>
		/// Uses the same LDI conversion as FV, here for the modification time.
		/// </summary>
		public DateTime BW
		{
			get { return LDI.Z(QT.ModifiedTime); }
			set { QT.ModifiedTime = LDI.I(value); }
		}

		public string CV
		{
			get { return QT.Prefix; }
			set { QT.Prefix = value; }
		}

		public string UV
		{
			get { return QT.Suffix; }
			set { QT.Suffix = value; }
		}

		public string DO
		{
			get { return QT.GivenPronunciation; }
			set { QT.GivenPronunciation = value; }
		}

		public string LO
		{
			get { return QT.FamilyPronunciation; }
			set { QT.FamilyPronunciation = value; }
		}

		public string WO
		{
			get { return QT.MiddlePronunciation; }
			set { QT.MiddlePronunciation = value; }
		}

		public bool QO
		{
			get { return QT.Favorited; }
			set { QT.Favorited = value; }
		}

		/// <summary>
		/// These hand out the lists themselves under their interfaces, so entries changed through
		/// them show up in the next QT read.
		/// </summary>
		public JRP BO
		{
			get { return this.groups; }
		}

		public HRP OO
		{
			get { return this.phoneNumbers; }
		}

		public HRP VO
		{
			get { return this.emails; }
		}

		public ZRP PO
		{
			get { return this.imAddresses; }
		}

		public KRP SO
		{
			get { return this.addresses; }
		}

		public YRP XO
		{
			get { return this.organizations; }
		}

		public HRP NO
		{
			get { return this.websites; }
		}

		public GRP IO
		{
			get { return this.nickNames; }
		}

		public GRP RO
		{
			get { return this.notes; }
		}

		public ERP MO
		{
			get { return this.dates; }
		}

		public HRP JO
		{
			get { return this.sips; }
		}

		#endregion

		#region Base Property

		/// <summary>
		/// The id lives in the record; FXW's lastId counter and its UQ lookup read it from here.
		/// </summary>
		public int NL
		{
			get { return QT.Id; }
			set { QT.Id = value; }
		}

		public string MV
		{
			get { return QT.AccountName; }
			set { QT.AccountName = value; }
		}

		public string JV
		{
			get { return QT.AccountType; }
			set { QT.AccountType = value; }
		}

		public string ZV
		{
			// Reading passes the stored full name and the name parts to ComposeName, while writing
			// stores only FullName, so a read may not return what was written.
			get { return ComposeName(QT.FullName, AV, TV, HV, CV, UV); }
			set { QT.FullName = value; }
		}

		#endregion

		XJN WRN.LL(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
		{
			return LL(handler, state);
		}

		/// <summary>
		/// Base of every property entry: it holds one property record of type TRecord and exposes
		/// the record's Id as NL, which the lists' UQ and GO use.
		/// </summary>
		internal class WXW<TRecord> : XKQ<TRecord>, DMP where TRecord : MX.PropertyRecord, new()
		{
			#region DataItem Members

			public int NL
			{
				get { return QT.Id; }
				set { QT.Id = value; }
			}

			#endregion

			public virtual void CQ(KXW.WXW<TRecord> other)
			{
				// Takes the result of Clone on the other entry's record, cast back to TRecord.
				QT = (TRecord)other.QT.Clone();
			}

			public virtual object Clone()
			{
				// Creates the copy through Activator from the runtime type, so every entry type
				// cloned this way needs a public parameterless constructor.
				WXW<TRecord> copy = (WXW<TRecord>)Activator.CreateInstance(this.GetType());
				copy.CQ(this);
				return copy;
			}

		}

		/// <summary>
		/// Adds the record's Name; JXW looks entries up by it.
		/// </summary>
		internal class QXW<TRecord> : WXW<TRecord>, LMP where TRecord : MX.NamedPropertyRecord, new()
		{

			#region DataItem Members

			public string IB
			{
				get { return QT.Name; }
				set { QT.Name = value; }
			}

			#endregion

		}

		/// <summary>
		/// Adds a string value and a Primary number; used for phone numbers, emails, websites, sips
		/// and IM addresses.
		/// </summary>
		internal class BXW<TRecord> : QXW<TRecord>, VMP
			where TRecord : MX.NormalPropertyRecord, new()
		{

			#region DataItem Members

			public string KO
			{
				get { return QT.Value; }
				set { QT.Value = value; }
			}

			public int FO
			{
				get { return QT.Primary; }
				set { QT.Primary = value; }
			}

			#endregion

		}

		internal class VXW : BXW<MX.NormalPropertyRecord>
		{

		}

		/// <summary>
		/// Single string value with no name; GXW keeps these for nicknames and notes.
		/// </summary>
		internal class OXW : WXW<MX.StringPropertyRecord>, PMP
		{

			public OXW()
			{
			}

			public OXW(string value)
			{
				QT.Value = value;
			}

			#region DataItem Members

			public string KO
			{
				get { return QT.Value; }
				set { QT.Value = value; }
			}

			#endregion

		}

		/// <summary>
		/// Membership of the contact in one group, stored as the group's id (EO).
		/// </summary>
		internal class PXW : WXW<MX.GroupPropertyRecord>, QMP
		{
			internal KXW contact;

			public PXW()
			{

			}

			public PXW(KXW contact)
			{
				this.contact = contact;
			}

			#region DataItem Members

			public int EO
			{
				get { return QT.GroupId; }
				set { QT.GroupId = value; }
			}

			public string IB
			{
				get
				{
					// The name is looked up on every read by EO in the device's group list, and an
					// id with no matching group gives an empty string. This reads contact.device,
					// so contact must be set first, which MXW.Add does for every entry added
					// through it.
					FRP group = contact.device.BO.UQ(EO);
					if (group != null)
					{
						return group.IB;
					}
					return string.Empty;
				}
			}

			#endregion

		}

		internal class SXW : BXW<MX.IMAddressPropertyRecord>, OMP
		{

			#region DataItem Members

			public string CO
			{
				get { return QT.ServiceProvider; }
				set { QT.ServiceProvider = value; }
			}

			#endregion

		}

		/// <summary>
		/// Address entry; the constructor taking a name sets only the name.
		/// </summary>
		internal class XXW : QXW<MX.AddressPropertyRecord>, SMP
		{

			public XXW()
			{
			}

			public XXW(string name)
			{
				QT.Name = name;
			}

			#region DataItem Members

			public string LP
			{
				get { return QT.Country; }
				set { QT.Country = value; }
			}

			public string WP
			{
				get { return QT.Province; }
				set { QT.Province = value; }
			}

			public string BP
			{
				get { return QT.City; }
				set { QT.City = value; }
			}

			public string VP
			{
				get { return QT.Street; }
				set { QT.Street = value; }
			}

			public string UO
			{
				get { return QT.Address; }
				set { QT.Address = value; }
			}

			public string OP
			{
				get { return QT.PostalCode; }
				set { QT.PostalCode = value; }
			}

			public string PP
			{
				get { return QT.POBox; }
				set { QT.POBox = value; }
			}

			public string SP
			{
				get { return QT.ExtendedData; }
				set { QT.ExtendedData = value; }
			}

			#endregion

		}

		internal class NXW : QXW<MX.OrganizationPropertyRecord>, NMP
		{

			public NXW()
			{
			}

			/// <summary>
			/// Fills name, company and title before the entry is added; YXW.Z builds entries this
			/// way.
			/// </summary>
			public NXW(string name, string company, string title)
			{
				QT.Name = name;
				QT.Company = company;
				QT.Title = title;
			}

			#region DataItem Members

			public string IP
			{
				get { return QT.Company; }
				set { QT.Company = value; }
			}

			public string NP
			{
				get { return QT.Department; }
				set { QT.Department = value; }
			}

			public string RP
			{
				get { return QT.Job; }
				set { QT.Job = value; }
			}

			public string DW
			{
				get { return QT.Title; }
				set { QT.Title = value; }
			}

			public string MP
			{
				get { return QT.Symbol; }
				set { QT.Symbol = value; }
			}

			public string JP
			{
				get { return QT.CompanyPronunciation; }
				set { QT.CompanyPronunciation = value; }
			}

			public string AP
			{
				get { return QT.OfficeLocation; }
				set { QT.OfficeLocation = value; }
			}

			#endregion

		}

		internal class IXW : QXW<MX.DatePropertyRecord>, WMP
		{

			public IXW()
			{
			}

			/// <summary>
			/// Keeps a date under a name such as a label's text.
			/// </summary>
			public IXW(string name, DateTime date)
			{
				QT.Name = name;
				// The date is stored in record form through LDI.I, like KO below.
				QT.Value = LDI.I(date);
			}

			#region DataItem Members

			public DateTime KO
			{
				get { return LDI.Z(QT.Value); }
				set { QT.Value = LDI.I(value); }
			}

			#endregion

		}

		/// <summary>
		/// Shared list of property entries: TItem is the concrete entry and TData the interface it
		/// is shown as, and the casts through Object convert between them.
		/// </summary>
		internal class RXW<TItem, TData> : DataItemList<TItem, TData>, MRP<TData>
			where TItem : class, IKQ, TData, new()
			where TData : class, DMP
		{
			protected KXW contact;

			public RXW()
			{
			}

			public RXW(KXW contact)
				: this()
			{
				this.contact = contact;
			}

			#region DataItemList Members

			public virtual TItem Z()
			{
				// The entry is built with its parameterless constructor and added through Add,
				// which MXW overrides, so its override also runs here.
				TItem item = Activator.CreateInstance<TItem>();
				Add(item);
				return item;
			}

			/// <summary>
			/// The entry with the id, or null: MRP's UQ and the renumbering of HXW.GO look entries
			/// up by their id.
			/// </summary>
			public TItem UQ(int id)
			{
				foreach (TData entry in (IEnumerable<TData>)this)
				{
					if (entry.NL == id)
					{
						return (TItem)((Object)entry);
					}
				}
				return null;
			}

			TData MRP<TData>.Z()
			{
				return (TData)((Object)Z());
			}

			/// <summary>
			/// The explicit MRP members forward to the public ones, casting the entry to TData.
			/// </summary>
			TData MRP<TData>.UQ(int id)
			{
				return (TData)((Object)UQ(id));
			}

			void MRP<TData>.RejectChanges()
			{
				base.RejectChanges();
			}

			#endregion

		}

		internal class MXW : RXW<PXW, QMP>, JRP
		{

			public MXW(KXW contact)
				: base(contact)
			{
			}

			/// <summary>
			/// Ties every added group entry to this list's contact before adding it, including
			/// entries made by Z or by KXW's loading constructor.
			/// </summary>
			public override void Add(PXW item)
			{
				item.contact = contact;
				base.Add(item);
			}

			#region IDataGroups Members

			public QMP Z(int groupId)
			{
				PXW group = new PXW(this.contact);
				group.EO = groupId;
				Add(group);
				return group;
			}

			/// <summary>
			/// Returns true at the first entry whose group id equals groupid, or false after a full
			/// scan.
			/// </summary>
			public bool Contains(int groupid)
			{
				foreach (PXW group in (IEnumerable<QMP>)this)
				{
					if (group.EO == groupid)
					{
						return true;
					}
				}
				return false;
			}

			#endregion

		}

		/// <summary>
		/// List of named entries; it adds creation and lookup by name.
		/// </summary>
		internal class JXW<TItem, TData> : RXW<TItem, TData>, ARP<TData>
			where TItem : class, TData, new()
			where TData : class, LMP
		{

			#region Implicit Members

			public TData Z(int label)
			{
				// The label's decimal text becomes the name: label 2 gives an entry named "2".
				return Add(label.ToString());
			}

			public TData Add(string name)
			{
				// The entry is created through Z, so it is already in the list when its name is
				// set.
				TItem item = Z();
				TData data = (TData)((Object)item);
				data.IB = name;
				return data;
			}

			public TData JU(string name)
			{
				using (IEnumerator<TData> enumerator = ((IEnumerable<TData>)this).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						TItem item = (TItem)((Object)enumerator.Current);
						string itemName = item.IB;
						// This returns the first entry whose name matches, or null when
						// none does.
						if (itemName == name)
						{
							return (TData)((Object)item);
						}
					}
				}
				return null;
			}

			#endregion

			#region ARP<TData> Members

			TData ARP<TData>.Z(string name)
			{
				return Add(name);
			}

			TData ARP<TData>.Z(int label)
			{
				return Z(label);
			}

			#endregion

		}

		internal class AXW<TItem, TData> : JXW<TItem, TData>
			where TItem : class, TData, new()
			where TData : class, VMP
		{

			#region Explicit Members

			public TData Z(string name, string value)
			{
				// Adds a named entry through Add and then sets its value: Z(3, "x") gives an entry
				// named "3" with value "x".
				TData item = this.Add(name);
				item.KO = value;
				return item;
			}

			public TData Z(int label, string value)
			{
				return this.Z(label.ToString(), value);
			}

			#endregion

		}

		/// <summary>
		/// Value list used for phone numbers, emails, websites and sips; its explicit TRP members
		/// forward to AXW's Z overloads.
		/// </summary>
		internal class TXW : AXW<VXW, VMP>, HRP
		{

			#region IDataPhoneNumbers Members

			VMP TRP<VMP>.Z(string name, string value)
			{
				return this.Z(name, value);
			}

			VMP TRP<VMP>.Z(int label, string value)
			{
				return this.Z(label, value);
			}

			#endregion

		}

		/// <summary>
		/// IM address list; its entries also carry a service provider (CO).
		/// </summary>
		internal class HXW : AXW<SXW, OMP>, ZRP
		{
			#region IDataAccounts Members

			public void GO(int oldId, int newId)
			{
				// Only the first entry with oldId is renumbered; when no entry has oldId, nothing
				// changes.
				SXW item = this.UQ(oldId);
				if (item != null)
				{
					item.NL = newId;
				}
			}

			OMP TRP<OMP>.Z(string name, string value)
			{
				return this.Z(name, value);
			}

			OMP TRP<OMP>.Z(int label, string value)
			{
				return this.Z(label, value);
			}

			#endregion

		}

		internal class ZXW : JXW<XXW, SMP>, KRP
		{
			#region IDataAddresses Members

			public void GO(int oldId, int newId)
			{
				XXW item = this.UQ(oldId);
				if (item != null)
				{
					item.NL = newId;
				}
			}
			#endregion

		}

		/// <summary>
		/// List of plain string entries, used for nicknames and notes.
		/// </summary>
		internal class GXW : RXW<OXW, PMP>, GRP
		{

			#region IDataNotes Members

			public PMP Z(string value)
			{
				// The entry is built with its value already set and then added, rather than
				// through RXW.Z and Activator.
				OXW item = new OXW(value);
				Add(item);
				return item;
			}

			public void GO(int oldId, int newId)
			{
				OXW item = this.UQ(oldId);
				if (item != null)
				{
					item.NL = newId;
				}
			}

			#endregion

		}

		internal class YXW : JXW<NXW, NMP>, YRP
		{

			#region IDataOrganizations Members

			public NMP Z(string name, string company, string title)
			{
				NXW item = new NXW(name, company, title);
				// base.Add with an NXW picks the item overload, not JXW's Add(string), so exactly
				// one entry is added.
				base.Add(item);
				return item;
			}

			public NMP Z(int label, string company, string title)
			{
				// The label's decimal text becomes the name, as in JXW.Z(int).
				return this.Z(label.ToString(), company, title);
			}

			public void GO(int oldId, int newId)
			{
				NXW item = this.UQ(oldId);
				if (item != null)
				{
					item.NL = newId;
				}
			}

			#endregion
		}

		internal class EXW : JXW<IXW, WMP>, ERP
		{

			#region IDataDates Members

			public WMP Z(string name, DateTime date)
			{
				// The date goes into the record in LDI form through IXW's constructor before the
				// entry is added.
				WMP item = new IXW(name, date);
				Add(item);
				return item;
			}

			public WMP Z(int label, DateTime date)
			{
				return this.Z(label.ToString(), date);
			}

			public void GO(int oldId, int newId)
			{
				IXW item = this.UQ(oldId);
				if (item != null)
				{
					item.NL = newId;
				}
			}

			#endregion
		}

	}
}
