/*
 * Models one contact as a ContactRecord plus eleven lists of property items for groups, phone
 * numbers, emails, IM addresses, SIP entries, addresses, organizations, websites, nicknames, notes
 * and dates. Each item wraps one property record, and its properties read and write that record's
 * fields directly. Building from a record wraps the record's array elements into items, and
 * reading QT writes each list's records back into the arrays, so the record mirrors the current
 * lists. All eleven lists raise DataChanged into one handler that marks the contact changed, and
 * DH accepts changes on the contact and then on each list.
 */
using A;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZALRELIN.Device;
using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
	internal partial class VLI : DWI<ContactRecord>, RRP, IKQ, XJP, QRP, WRN
	{
		/// <summary>
		/// Base for every item. NL exposes the wrapped record's Id. Clone creates an instance of
		/// the item's runtime type, which therefore needs a public parameterless constructor, then
		/// hands it a clone of the record through CQ.
		/// </summary>
		internal class PropertyItem<TRecord> : XKQ<TRecord>, DMP, ICloneable, XJP, IKQ where TRecord : ContactRecord.PropertyRecord, new()
		{
			public PropertyItem()
			{
			}

			/// <summary>
			/// Replaces this item's record with the result of the source record's Clone; no other
			/// field of the item is copied here.
			/// </summary>
			public virtual void CQ(VLI.PropertyItem<TRecord> source)
			{
				base.QT = (TRecord)((object)source.QT.Clone());
			}

			public virtual object Clone()
			{
				VLI.PropertyItem<TRecord> copy = (VLI.PropertyItem<TRecord>)Activator.CreateInstance(base.GetType());
				copy.CQ(this);
				return copy;
			}

			public int NL
			{
				get
				{
					return ((ContactRecord.PropertyRecord)((XKQ<TRecord>)this).QT).Id;
				}
				set
				{
					((ContactRecord.PropertyRecord)((XKQ<TRecord>)this).QT).Id = value;
				}
			}
		}

		/// <summary>
		/// Adds the record's Name as IB, which NamedItemList uses to create items and look them up
		/// by name.
		/// </summary>
		internal class NamedPropertyItem<TRecord> : VLI.PropertyItem<TRecord>, LMP, DMP, ICloneable, XJP, IKQ where TRecord : ContactRecord.NamedPropertyRecord, new()
		{
			public NamedPropertyItem()
			{
			}

			public string IB
			{
				get
				{
					return ((ContactRecord.NamedPropertyRecord)((XKQ<TRecord>)this).QT).Name;
				}
				set
				{
					((ContactRecord.NamedPropertyRecord)((XKQ<TRecord>)this).QT).Name = value;
				}
			}
		}

		/// <summary>
		/// Adds the record's Value as KO and its Primary as FO; ValueItemList.Z fills KO right
		/// after creating the item.
		/// </summary>
		internal class NormalPropertyItem<TRecord> : VLI.NamedPropertyItem<TRecord>, VMP, LMP, DMP, ICloneable, XJP, IKQ where TRecord : ContactRecord.NormalPropertyRecord, new()
		{
			public NormalPropertyItem()
			{
			}

			public string KO
			{
				get
				{
					return ((ContactRecord.NormalPropertyRecord)((XKQ<TRecord>)this).QT).Value;
				}
				set
				{
					((ContactRecord.NormalPropertyRecord)((XKQ<TRecord>)this).QT).Value = value;
				}
			}

			public int FO
			{
				get
				{
					return ((ContactRecord.NormalPropertyRecord)((XKQ<TRecord>)this).QT).Primary;
				}
				set
				{
					((ContactRecord.NormalPropertyRecord)((XKQ<TRecord>)this).QT).Primary = value;
				}
			}
		}

		/// <summary>
		/// Serves the email, phone number, website and SIP lists, which all hold
		/// NormalPropertyRecord elements.
		/// </summary>
		internal class ValueItem : VLI.NormalPropertyItem<ContactRecord.NormalPropertyRecord>
		{
			public ValueItem()
			{
			}
		}

		/// <summary>
		/// Wraps a record that has a Value and an Id but no name, so StringList creates these items
		/// by value rather than by name.
		/// </summary>
		internal class StringItem : VLI.PropertyItem<ContactRecord.StringPropertyRecord>, PMP, DMP, ICloneable, XJP, IKQ
		{
			public StringItem()
			{
			}

			public StringItem(string value)
			{
				((XKQ<ContactRecord.StringPropertyRecord>)this).QT.Value = value;
			}

			public string KO
			{
				get
				{
					return ((XKQ<ContactRecord.StringPropertyRecord>)this).QT.Value;
				}
				set
				{
					((XKQ<ContactRecord.StringPropertyRecord>)this).QT.Value = value;
				}
			}
		}

		/// <summary>
		/// Stores only a group id. IB resolves the group name on each read through the owning
		/// contact's source, so Owner must be set before IB is read.
		/// </summary>
		internal class GroupItem : VLI.PropertyItem<ContactRecord.GroupPropertyRecord>, QMP, DMP, ICloneable, XJP, IKQ
		{
			internal VLI Owner;

			public GroupItem()
			{
			}

			public GroupItem(VLI owner)
			{
				this.Owner = owner;
			}

			public int EO
			{
				get
				{
					return ((XKQ<ContactRecord.GroupPropertyRecord>)this).QT.GroupId;
				}
				set
				{
					((XKQ<ContactRecord.GroupPropertyRecord>)this).QT.GroupId = value;
				}
			}

			/// <summary>
			/// Passes EO to source.BO.UQ and returns that result's IB, or an empty string when UQ
			/// returns null.
			/// </summary>
			public string IB
			{
				get
				{
					FRP group = this.Owner.source.BO.UQ(this.EO);
					if (group != null)
					{
						return group.IB;
					}
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Adds the service provider field on top of the name, value and primary fields inherited
		/// from NormalPropertyItem.
		/// </summary>
		internal class IMAddressItem : VLI.NormalPropertyItem<ContactRecord.IMAddressPropertyRecord>, OMP, VMP, LMP, DMP, ICloneable, XJP, IKQ
		{
			public IMAddressItem()
			{
			}

			public string CO
			{
				get
				{
					return ((XKQ<ContactRecord.IMAddressPropertyRecord>)this).QT.ServiceProvider;
				}
				set
				{
					((XKQ<ContactRecord.IMAddressPropertyRecord>)this).QT.ServiceProvider = value;
				}
			}
		}

		internal class AddressItem : VLI.NamedPropertyItem<ContactRecord.AddressPropertyRecord>, SMP, LMP, DMP, ICloneable, XJP, IKQ
		{
			public AddressItem()
			{
			}

			public AddressItem(string name)
			{
				((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.Name = name;
			}

			public string LP
			{
				get
				{
					return ((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.Country;
				}
				set
				{
					((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.Country = value;
				}
			}

			public string WP
			{
				get
				{
					return ((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.Province;
				}
				set
				{
					((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.Province = value;
				}
			}

			public string BP
			{
				get
				{
					return ((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.City;
				}
				set
				{
					((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.City = value;
				}
			}

			public string VP
			{
				get
				{
					return ((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.Street;
				}
				set
				{
					((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.Street = value;
				}
			}

			public string UO
			{
				get
				{
					return ((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.Address;
				}
				set
				{
					((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.Address = value;
				}
			}

			public string OP
			{
				get
				{
					return ((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.PostalCode;
				}
				set
				{
					((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.PostalCode = value;
				}
			}

			public string PP
			{
				get
				{
					return ((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.POBox;
				}
				set
				{
					((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.POBox = value;
				}
			}

			public string SP
			{
				get
				{
					return ((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.ExtendedData;
				}
				set
				{
					((XKQ<ContactRecord.AddressPropertyRecord>)this).QT.ExtendedData = value;
				}
			}
		}

		/// <summary>
		/// The three-argument constructor fills name, company and title; the other fields keep
		/// whatever the new record starts with.
		/// </summary>
		internal class OrganizationItem : VLI.NamedPropertyItem<ContactRecord.OrganizationPropertyRecord>, NMP, LMP, DMP, ICloneable, XJP, IKQ
		{
			public OrganizationItem()
			{
			}

			public OrganizationItem(string name, string company, string title)
			{
				((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Name = name;
				((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Company = company;
				((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Title = title;
			}

			public string IP
			{
				get
				{
					return ((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Company;
				}
				set
				{
					((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Company = value;
				}
			}

			public string NP
			{
				get
				{
					return ((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Department;
				}
				set
				{
					((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Department = value;
				}
			}

			public string RP
			{
				get
				{
					return ((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Job;
				}
				set
				{
					((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Job = value;
				}
			}

			public string DW
			{
				get
				{
					return ((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Title;
				}
				set
				{
					((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Title = value;
				}
			}

			public string MP
			{
				get
				{
					return ((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Symbol;
				}
				set
				{
					((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.Symbol = value;
				}
			}

			public string JP
			{
				get
				{
					return ((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.CompanyPronunciation;
				}
				set
				{
					((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.CompanyPronunciation = value;
				}
			}

			public string AP
			{
				get
				{
					return ((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.OfficeLocation;
				}
				set
				{
					((XKQ<ContactRecord.OrganizationPropertyRecord>)this).QT.OfficeLocation = value;
				}
			}
		}

		/// <summary>
		/// Converts on every access: the setter and the constructor store LDI.I of the date, and
		/// the getter returns LDI.Z of the stored value.
		/// </summary>
		internal class DateItem : VLI.NamedPropertyItem<ContactRecord.DatePropertyRecord>, WMP, LMP, DMP, ICloneable, XJP, IKQ
		{
			public DateItem()
			{
			}

			public DateItem(string name, DateTime date)
			{
				((XKQ<ContactRecord.DatePropertyRecord>)this).QT.Name = name;
				((XKQ<ContactRecord.DatePropertyRecord>)this).QT.Value = LDI.I(date);
			}

			public DateTime KO
			{
				get
				{
					return LDI.Z(((XKQ<ContactRecord.DatePropertyRecord>)this).QT.Value);
				}
				set
				{
					((XKQ<ContactRecord.DatePropertyRecord>)this).QT.Value = LDI.I(value);
				}
			}
		}

		/// <summary>
		/// Base list for all eleven property lists. TItem is created through Activator, so it needs
		/// a parameterless constructor, and Owner is set only by the constructor that takes a VLI.
		/// </summary>
		internal class ItemList<TItem, TInterface> : DataItemList<TItem, TInterface>, MRP<TInterface>, IList<TInterface>, ICollection<TInterface>, IEnumerable<TInterface>, IEnumerable where TItem : class, IKQ, TInterface, new() where TInterface : class, DMP
		{
			protected VLI Owner;

			public ItemList()
			{
			}

			public ItemList(VLI owner) : this()
			{
				this.Owner = owner;
			}

			/// <summary>
			/// Adds through the virtual Add, so an override such as GroupList.Add runs for each
			/// item made here; this is how groups created from a record get their Owner.
			/// </summary>
			public virtual TItem Z()
			{
				TItem item = Activator.CreateInstance<TItem>();
				this.Add(item);
				return item;
			}

			/// <summary>
			/// The item at the index, or null when the index is outside the list.
			/// </summary>
			public TItem UQ(int index)
			{
				if (index < 0 || index >= this.Count)
				{
					return null;
				}
				return (TItem)(object)this[index];
			}

			/// <summary>
			/// The explicit MRP members forward to the typed members and cast the result to the
			/// interface type; RejectChanges goes to DataItemList.
			/// </summary>
			TInterface MRP<TInterface>.Z()
			{
				return (TInterface)((object)this.Z());
			}

			TInterface MRP<TInterface>.UQ(int index)
			{
				return (TInterface)((object)this.UQ(index));
			}

			void MRP<TInterface>.RejectChanges()
			{
				base.RejectChanges();
			}
		}

		internal class GroupList : VLI.ItemList<VLI.GroupItem, QMP>, JRP, MRP<QMP>, IList<QMP>, ICollection<QMP>, IEnumerable<QMP>, IEnumerable
		{
			public GroupList(VLI owner) : base(owner)
			{
			}

			/// <summary>
			/// Sets Owner before adding, so IB on any item added this way can reach the contact's
			/// source.
			/// </summary>
			public override void Add(VLI.GroupItem item)
			{
				item.Owner = this.Owner;
				base.Add(item);
			}

			/// <summary>
			/// Builds the item with the owner already set and adds it through base.Add, which skips
			/// the override that would set the same owner again.
			/// </summary>
			public QMP Z(int groupId)
			{
				VLI.GroupItem item = new VLI.GroupItem(this.Owner);
				item.EO = groupId;
				base.Add(item);
				return item;
			}

			/// <summary>
			/// Scans the items in order and returns true at the first one whose EO equals the id;
			/// an empty list gives false.
			/// </summary>
			public bool Contains(int groupid)
			{
				IEnumerator<QMP> enumerator = ((IEnumerable<QMP>)this).GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						VLI.GroupItem groupItem = (VLI.GroupItem)((object)enumerator.Current);
						if (groupItem.EO == groupid)
						{
							return true;
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Base for lists whose items carry a Name; its ARP members forward to the public
		/// Add(string) and Z(int).
		/// </summary>
		internal class NamedItemList<TItem, TInterface> : VLI.ItemList<TItem, TInterface>, ARP<TInterface>, MRP<TInterface>, IList<TInterface>, ICollection<TInterface>, IEnumerable<TInterface>, IEnumerable where TItem : class, TInterface, new() where TInterface : class, LMP
		{
			/// <summary>
			/// Names the new item with the index as text, so index 2 creates an item named "2".
			/// </summary>
			public TInterface Z(int index)
			{
				return this.Add(index.ToString());
			}

			public TInterface Add(string name)
			{
				TInterface item = (TInterface)((object)base.Z());
				item.IB = name;
				return item;
			}

			/// <summary>
			/// Returns the first item whose IB equals name by ordinal equality, so when names
			/// repeat the later items are never found; returns null when nothing matches.
			/// </summary>
			public TInterface JU(string name)
			{
				foreach (TInterface current in (IEnumerable<TInterface>)this)
				{
					TItem item = (TItem)((object)current);
					string itemName = item.IB;
					if (itemName == name)
					{
						return (TInterface)((object)item);
					}
				}
				return default(TInterface);
			}

			TInterface ARP<TInterface>.Z(string name)
			{
				return this.Add(name);
			}

			TInterface ARP<TInterface>.Z(int index)
			{
				return this.Z(index);
			}
		}

		internal class ValueItemList<TItem, TInterface> : VLI.NamedItemList<TItem, TInterface> where TItem : class, TInterface, new() where TInterface : class, VMP
		{
			/// <summary>
			/// Creates a named item through Add(string) and then sets its value, so Z(3, "x")
			/// through the int overload gives an item named "3" with value "x".
			/// </summary>
			public TInterface Z(string name, string value)
			{
				TInterface item = base.Add(name);
				item.KO = value;
				return item;
			}

			public TInterface Z(int index, string value)
			{
				return this.Z(index.ToString(), value);
			}
		}

		internal class ValueList : VLI.ValueItemList<VLI.ValueItem, VMP>, HRP, TRP<VMP>, ARP<VMP>, MRP<VMP>, IList<VMP>, ICollection<VMP>, IEnumerable<VMP>, IEnumerable
		{
			VMP TRP<VMP>.Z(string name, string value)
			{
				return base.Z(name, value);
			}

			VMP TRP<VMP>.Z(int index, string value)
			{
				return base.Z(index, value);
			}
		}

		internal class IMAddressList : VLI.ValueItemList<VLI.IMAddressItem, OMP>, ZRP, TRP<OMP>, ARP<OMP>, MRP<OMP>, IList<OMP>, ICollection<OMP>, IEnumerable<OMP>, IEnumerable
		{
			/// <summary>
			/// Sets the record Id of the item at index; an index outside the list does nothing
			/// because UQ returns null there.
			/// </summary>
			public void GO(int index, int id)
			{
				VLI.IMAddressItem item = base.UQ(index);
				if (item != null)
				{
					item.NL = id;
				}
			}

			OMP TRP<OMP>.Z(string name, string value)
			{
				return base.Z(name, value);
			}

			OMP TRP<OMP>.Z(int index, string value)
			{
				return base.Z(index, value);
			}
		}

		internal class AddressList : VLI.NamedItemList<VLI.AddressItem, SMP>, KRP, ARP<SMP>, MRP<SMP>, IList<SMP>, ICollection<SMP>, IEnumerable<SMP>, IEnumerable
		{
			/// <summary>
			/// Follows the same rule as IMAddressList.GO: an out-of-range index is ignored.
			/// </summary>
			public void GO(int index, int id)
			{
				VLI.AddressItem item = base.UQ(index);
				if (item != null)
				{
					item.NL = id;
				}
			}
		}

		internal class StringList : VLI.ItemList<VLI.StringItem, PMP>, GRP, MRP<PMP>, IList<PMP>, ICollection<PMP>, IEnumerable<PMP>, IEnumerable
		{
			/// <summary>
			/// Sets the value before adding the item, unlike the parameterless Z, which adds an
			/// item whose record is still empty.
			/// </summary>
			public PMP Z(string value)
			{
				VLI.StringItem item = new VLI.StringItem(value);
				base.Add(item);
				return item;
			}

			/// <summary>
			/// An out-of-range index is ignored, because UQ returns null and nothing is set.
			/// </summary>
			public void GO(int index, int id)
			{
				VLI.StringItem item = base.UQ(index);
				if (item != null)
				{
					item.NL = id;
				}
			}
		}

		internal class OrganizationList : VLI.NamedItemList<VLI.OrganizationItem, NMP>, YRP, ARP<NMP>, MRP<NMP>, IList<NMP>, ICollection<NMP>, IEnumerable<NMP>, IEnumerable
		{
			/// <summary>
			/// Sets name, company and title before the item is added; the int overload uses the
			/// index as text for the name.
			/// </summary>
			public NMP Z(string name, string company, string title)
			{
				VLI.OrganizationItem item = new VLI.OrganizationItem(name, company, title);
				((DataItemList<VLI.OrganizationItem, NMP>)this).Add(item);
				return item;
			}

			public NMP Z(int index, string company, string title)
			{
				return this.Z(index.ToString(), company, title);
			}

			/// <summary>
			/// An out-of-range index is ignored, because UQ returns null and nothing is set.
			/// </summary>
			public void GO(int index, int id)
			{
				VLI.OrganizationItem item = base.UQ(index);
				if (item != null)
				{
					item.NL = id;
				}
			}
		}

		internal class DateList : VLI.NamedItemList<VLI.DateItem, WMP>, ERP, ARP<WMP>, MRP<WMP>, IList<WMP>, ICollection<WMP>, IEnumerable<WMP>, IEnumerable
		{
			/// <summary>
			/// Sets name and date before adding the item; the int overload names it with the index
			/// as text, so index 1 gives "1".
			/// </summary>
			public WMP Z(string name, DateTime date)
			{
				WMP item = new VLI.DateItem(name, date);
				base.Add(item);
				return item;
			}

			public WMP Z(int index, DateTime date)
			{
				return this.Z(index.ToString(), date);
			}

			/// <summary>
			/// An out-of-range index is ignored, because UQ returns null and nothing is set.
			/// </summary>
			public void GO(int index, int id)
			{
				VLI.DateItem item = base.UQ(index);
				if (item != null)
				{
					item.NL = id;
				}
			}
		}

		/// <summary>
		/// Kept from construction; GroupItem.IB reads group names through it via Owner.
		/// </summary>
		private XDI source;

		private VLI.GroupList groups;

		private VLI.ValueList phoneNumbers;

		private VLI.ValueList emails;

		private VLI.AddressList addresses;

		private VLI.ValueList websites;

		private VLI.IMAddressList imAddresses;

		private VLI.OrganizationList organizations;

		private VLI.DateList dates;

		private VLI.StringList nickNames;

		private VLI.StringList notes;

		private VLI.ValueList sips;

		private const int DbcsEnabledMetric = 42;

		/// <summary>
		/// Binds GetSystemMetrics from user32 under the name JU, an overload beside the two
		/// instance JU methods, which differ from it by parameters.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetSystemMetrics", ExactSpelling = true, CharSet = CharSet.Auto)]
		private static extern int JU(int index);

		/// <summary>
		/// Handles three change kinds, and only calls CG while the item is in state RKQ.Unchanged.
		/// </summary>
		private void JU(object sender, HKQ args)
		{
			MKQ kind = args.Action;
			if (kind == MKQ.Z || kind == MKQ.QL || kind == MKQ.DL)
			{
				// Once the state has left Unchanged, further list changes no longer call CG.
				if (base.WY == RKQ.Unchanged)
				{
					base.CG();
				}
			}
		}

		/// <summary>
		/// Only the group list gets the owner, because only group items look data up through it.
		/// </summary>
		/// <summary>
		/// A change in any property list reaches the contact through JU(sender, args).
		/// </summary>
		private void JU()
		{
			PKQ[] lists = new PKQ[] { this.groups, this.emails, this.phoneNumbers, this.imAddresses, this.sips, this.addresses, this.organizations, this.websites, this.nickNames, this.notes, this.dates };
			foreach (PKQ list in lists)
			{
				list.DataChanged += new TKQ(this.JU);
			}
		}

		public VLI(XDI source)
		{
			this.source = source;
			this.groups = new VLI.GroupList(this);
			this.emails = new VLI.ValueList();
			this.phoneNumbers = new VLI.ValueList();
			this.imAddresses = new VLI.IMAddressList();
			this.sips = new VLI.ValueList();
			this.addresses = new VLI.AddressList();
			this.organizations = new VLI.OrganizationList();
			this.websites = new VLI.ValueList();
			this.nickNames = new VLI.StringList();
			this.notes = new VLI.StringList();
			this.dates = new VLI.DateList();
			// Must run after every list field above is assigned, because subscribing to a null
			// list would throw.
			this.JU();
		}

		/// <summary>
		/// The chained constructor runs first, so every list and its handler exist before items are
		/// added. Emails and phone numbers with a null Value, and addresses with a null Street, are
		/// skipped; every other element is wrapped. For example, three Emails with one null Value
		/// give two email items, and the next QT read writes back an Emails array of two.
		/// </summary>
		public VLI(XDI source, ContactRecord record) : this(source)
		{
			this.QT = record;
			if (record.Groups != null)
			{
				ContactRecord.GroupPropertyRecord[] groupRecords = record.Groups;
				for (int i = 0; i < groupRecords.Length; i++)
				{
					ContactRecord.GroupPropertyRecord groupRecord = groupRecords[i];
					// Z() adds an item holding a fresh record, and assigning QT then replaces that
					// record with the array element.
					VLI.GroupItem groupItem = this.groups.Z();
					groupItem.QT = groupRecord;
				}
			}
			if (record.Emails != null)
			{
				ContactRecord.NormalPropertyRecord[] emailRecords = record.Emails;
				for (int i = 0; i < emailRecords.Length; i++)
				{
					ContactRecord.NormalPropertyRecord emailRecord = emailRecords[i];
					if (emailRecord.Value != null)
					{
						VLI.ValueItem emailItem = this.emails.Z();
						emailItem.QT = emailRecord;
					}
				}
			}
			if (record.PhoneNumbers != null)
			{
				ContactRecord.NormalPropertyRecord[] phoneRecords = record.PhoneNumbers;
				for (int i = 0; i < phoneRecords.Length; i++)
				{
					ContactRecord.NormalPropertyRecord phoneRecord = phoneRecords[i];
					if (phoneRecord.Value != null)
					{
						VLI.ValueItem phoneItem = this.phoneNumbers.Z();
						phoneItem.QT = phoneRecord;
					}
				}
			}
			if (record.IMAddresses != null)
			{
				ContactRecord.IMAddressPropertyRecord[] imAddressRecords = record.IMAddresses;
				for (int i = 0; i < imAddressRecords.Length; i++)
				{
					ContactRecord.IMAddressPropertyRecord imAddressRecord = imAddressRecords[i];
					VLI.IMAddressItem imAddressItem = this.imAddresses.Z();
					imAddressItem.QT = imAddressRecord;
				}
			}
			if (record.Sips != null)
			{
				ContactRecord.NormalPropertyRecord[] sipRecords = record.Sips;
				for (int i = 0; i < sipRecords.Length; i++)
				{
					ContactRecord.NormalPropertyRecord sipRecord = sipRecords[i];
					VLI.ValueItem sipItem = this.sips.Z();
					sipItem.QT = sipRecord;
				}
			}
			if (record.Addresses != null)
			{
				ContactRecord.AddressPropertyRecord[] addressRecords = record.Addresses;
				for (int i = 0; i < addressRecords.Length; i++)
				{
					ContactRecord.AddressPropertyRecord addressRecord = addressRecords[i];
					if (addressRecord.Street != null)
					{
						VLI.AddressItem addressItem = this.addresses.Z();
						addressItem.QT = addressRecord;
					}
				}
			}
			if (record.Organizations != null)
			{
				ContactRecord.OrganizationPropertyRecord[] organizationRecords = record.Organizations;
				for (int i = 0; i < organizationRecords.Length; i++)
				{
					ContactRecord.OrganizationPropertyRecord organizationRecord = organizationRecords[i];
					VLI.OrganizationItem organizationItem = this.organizations.Z();
					organizationItem.QT = organizationRecord;
				}
			}
			if (record.Websites != null)
			{
				ContactRecord.NormalPropertyRecord[] websiteRecords = record.Websites;
				for (int i = 0; i < websiteRecords.Length; i++)
				{
					ContactRecord.NormalPropertyRecord websiteRecord = websiteRecords[i];
					VLI.ValueItem websiteItem = this.websites.Z();
					websiteItem.QT = websiteRecord;
				}
			}
			if (record.NickNames != null)
			{
				ContactRecord.StringPropertyRecord[] nickNameRecords = record.NickNames;
				for (int i = 0; i < nickNameRecords.Length; i++)
				{
					ContactRecord.StringPropertyRecord nickNameRecord = nickNameRecords[i];
					VLI.StringItem nickNameItem = this.nickNames.Z();
					nickNameItem.QT = nickNameRecord;
				}
			}
			if (record.Notes != null)
			{
				ContactRecord.StringPropertyRecord[] noteRecords = record.Notes;
				for (int i = 0; i < noteRecords.Length; i++)
				{
					ContactRecord.StringPropertyRecord noteRecord = noteRecords[i];
					VLI.StringItem noteItem = this.notes.Z();
					noteItem.QT = noteRecord;
				}
			}
			if (record.Dates != null)
			{
				ContactRecord.DatePropertyRecord[] dateRecords = record.Dates;
				for (int i = 0; i < dateRecords.Length; i++)
				{
					ContactRecord.DatePropertyRecord dateRecord = dateRecords[i];
					VLI.DateItem dateItem = this.dates.Z();
					dateItem.QT = dateRecord;
				}
			}
		}

		/// <summary>
		/// Rebuilds all eleven arrays from the lists on every read and stores them on the base
		/// record before returning it, so callers get the same base record with its arrays
		/// replaced.
		/// </summary>
		public override ContactRecord QT
		{
			get
			{
				ContactRecord contact = base.QT;
				contact.Groups = this.groups.GetRecords<ContactRecord.GroupPropertyRecord>();
				contact.Emails = this.emails.GetRecords<ContactRecord.NormalPropertyRecord>();
				contact.PhoneNumbers = this.phoneNumbers.GetRecords<ContactRecord.NormalPropertyRecord>();
				contact.IMAddresses = this.imAddresses.GetRecords<ContactRecord.IMAddressPropertyRecord>();
				contact.Sips = this.sips.GetRecords<ContactRecord.NormalPropertyRecord>();
				contact.Addresses = this.addresses.GetRecords<ContactRecord.AddressPropertyRecord>();
				contact.Organizations = this.organizations.GetRecords<ContactRecord.OrganizationPropertyRecord>();
				contact.Websites = this.websites.GetRecords<ContactRecord.NormalPropertyRecord>();
				contact.NickNames = this.nickNames.GetRecords<ContactRecord.StringPropertyRecord>();
				contact.Notes = this.notes.GetRecords<ContactRecord.StringPropertyRecord>();
				contact.Dates = this.dates.GetRecords<ContactRecord.DatePropertyRecord>();
				return contact;
			}
		}

		/// <summary>
		/// Accepts the contact's own changes first, then those of each of the eleven lists.
		/// </summary>
		public override void DH()
		{
			base.DH();
			this.groups.AcceptChanges();
			this.emails.AcceptChanges();
			this.phoneNumbers.AcceptChanges();
			this.imAddresses.AcceptChanges();
			this.sips.AcceptChanges();
			this.addresses.AcceptChanges();
			this.organizations.AcceptChanges();
			this.websites.AcceptChanges();
			this.nickNames.AcceptChanges();
			this.notes.AcceptChanges();
			this.dates.AcceptChanges();
		}

		/// <summary>
		/// These scalar properties go through the overridden QT getter, so each get or set also
		/// rebuilds all eleven list arrays before touching the field.
		/// </summary>
		public string AV
		{
			get
			{
				return this.QT.GivenName;
			}
			set
			{
				this.QT.GivenName = value;
			}
		}

		public string TV
		{
			get
			{
				return this.QT.MiddleName;
			}
			set
			{
				this.QT.MiddleName = value;
			}
		}

		public string HV
		{
			get
			{
				return this.QT.FamilyName;
			}
			set
			{
				this.QT.FamilyName = value;
			}
		}

		public string GV
		{
			get
			{
				return this.QT.FormalName;
			}
			set
			{
				this.QT.FormalName = value;
			}
		}

		public byte[] EV
		{
			get
			{
				return this.QT.PictureData;
			}
			set
			{
				this.QT.PictureData = value;
			}
		}

		public string YV
		{
			get
			{
				return this.QT.Picture;
			}
			set
			{
				this.QT.Picture = value;
			}
		}

		public string KV
		{
			get
			{
				return this.QT.RingTone;
			}
			set
			{
				this.QT.RingTone = value;
			}
		}

		/// <summary>
		/// Stored as LDI.I produces it; the getter converts back with LDI.Z on every read, and BW
		/// below works the same way.
		/// </summary>
		public DateTime FV
		{
			get
			{
				return LDI.Z(this.QT.CreateTime);
			}
			set
			{
				this.QT.CreateTime = LDI.I(value);
			}
		}

		public DateTime BW
		{
			get
			{
				return LDI.Z(this.QT.ModifiedTime);
			}
			set
			{
				this.QT.ModifiedTime = LDI.I(value);
			}
		}

		public string CV
		{
			get
			{
				return this.QT.Prefix;
			}
			set
			{
				this.QT.Prefix = value;
			}
		}

		public string UV
		{
			get
			{
				return this.QT.Suffix;
			}
			set
			{
				this.QT.Suffix = value;
			}
		}

		public string DO
		{
			get
			{
				return this.QT.GivenPronunciation;
			}
			set
			{
				this.QT.GivenPronunciation = value;
			}
		}

		public string LO
		{
			get
			{
				return this.QT.FamilyPronunciation;
			}
			set
			{
				this.QT.FamilyPronunciation = value;
			}
		}

		public string WO
		{
			get
			{
				return this.QT.MiddlePronunciation;
			}
			set
			{
				this.QT.MiddlePronunciation = value;
			}
		}

		public bool QO
		{
			get
			{
				return this.QT.Favorited;
			}
			set
			{
				this.QT.Favorited = value;
			}
		}

		/// <summary>
		/// The list properties return the live list objects under their interface types, so edits
		/// made through them appear in the record on the next QT read.
		/// </summary>
		public JRP BO
		{
			get
			{
				return this.groups;
			}
		}

		public HRP OO
		{
			get
			{
				return this.phoneNumbers;
			}
		}

		public HRP VO
		{
			get
			{
				return this.emails;
			}
		}

		public ZRP PO
		{
			get
			{
				return this.imAddresses;
			}
		}

		public KRP SO
		{
			get
			{
				return this.addresses;
			}
		}

		public YRP XO
		{
			get
			{
				return this.organizations;
			}
		}

		public HRP NO
		{
			get
			{
				return this.websites;
			}
		}

		public GRP IO
		{
			get
			{
				return this.nickNames;
			}
		}

		public GRP RO
		{
			get
			{
				return this.notes;
			}
		}

		public ERP MO
		{
			get
			{
				return this.dates;
			}
		}

		public HRP JO
		{
			get
			{
				return this.sips;
			}
		}

		/// <summary>
		/// This NL is the contact record's own Id, separate from the Id each property item exposes.
		/// </summary>
		public int NL
		{
			get
			{
				return this.QT.Id;
			}
			set
			{
				this.QT.Id = value;
			}
		}

		public string MV
		{
			get
			{
				return this.QT.AccountName;
			}
			set
			{
				this.QT.AccountName = value;
			}
		}

		public string JV
		{
			get
			{
				return this.QT.AccountType;
			}
			set
			{
				this.QT.AccountType = value;
			}
		}

		/// <summary>
		/// Returns FullName when it is neither null nor empty. Otherwise it passes FullName
		/// together with the given, middle and family names to IMP and returns that object's BL.
		/// </summary>
		public string ZV
		{
			get
			{
				string fullName = this.QT.FullName;
				if (!string.IsNullOrEmpty(fullName))
				{
					return fullName;
				}
				IMP nameParts = new IMP(this.QT.FullName, this.QT.GivenName, this.QT.MiddleName, this.QT.FamilyName);
				return nameParts.BL;
			}
			set
			{
				this.QT.FullName = value;
			}
		}

		/// <summary>
		/// The explicit WRN.LL passes the same handler and state on to the base LL and returns its
		/// result.
		/// </summary>
		XJN WRN.LL(SyncItemCompletedHandler handler, object state)
		{
			return base.LL(handler, state);
		}
	}
}
