namespace A
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    partial class Contact
    {
        internal partial class UncheckList<T, U> : DataItemList<T, U>, IUncheckList<U> where T : class, IEditableItem, U, new() where U : class, IDataItem
        {
            protected Contact contact;

            public UncheckList() : base() { }

            public UncheckList(Contact contact) : base()
            {
                this.contact = contact;
            }

            public UncheckList(Contact contact, IEnumerable<U> list) : this(list)
            {
                this.contact = contact;
            }

            #region IUncheckList<U> 成员

            /// <summary>
            /// Creates an item with its default constructor, which gives it a random temporary ID,
            /// and adds it so the change is recorded.
            /// </summary>
            public virtual T Add()
            {
                var item = new T();
                this.Add(item);
                return item;
            }

            U IUncheckList<U>.Add()
            {
                return this.Add();
            }

            U IUncheckList<U>.Find(int id)
            {
                return this.Find(id);
            }

            void IUncheckList<U>.RejectChanges()
            {
                base.RejectChanges();
            }

            #endregion
        }

        internal class UncheckItemList<T, U> : UncheckList<T, U>, IContactItemCollection<U> where T : class, IEditableItem, U, new() where U : class, IContactItem
        {
            public UncheckItemList() { }

            public UncheckItemList(IEnumerable<U> list) : base(list) { }

            /// <summary>
            /// Returns the first item whose Name is equal, case-sensitive, or null when there is
            /// none. A null name matches an item with a null name.
            /// </summary>
            public U Find(string name)
            {
                foreach (T item in this)
                {
                    string itemName = item.Name;
                    if (string.Equals(itemName, name))
                    {
                        return item;
                    }
                }
                return null;
            }

            #region IContactItemCollection<T> 成员

            public U Add(string name)
            {
                var item = base.Add();
                item.Name = name;
                return item;
            }

            /// <summary>
            /// Numeric type codes are kept as their decimal string, so 2 is stored as "2".
            /// </summary>
            public U Add(int name)
            {
                return this.Add(name.ToString());
            }

            U IContactItemCollection<U>.Add(string name)
            {
                return this.Add(name);
            }

            U IContactItemCollection<U>.Add(int name)
            {
                return this.Add(name);
            }

            #endregion

        }

        internal class UncheckTextItemList<T, U> : UncheckItemList<T, U> where T : class, IEditableItem, U, new() where U : class, ITextItem
        {
            public UncheckTextItemList() { }

            public UncheckTextItemList(IEnumerable<U> list) : base(list) { }

            public U Add(string name, string value)
            {
                var item = Add(name);
                item.Value = value;
                return item;
            }

            public U Add(int name, string value)
            {
                return Add(name.ToString(), value);
            }
        }

        internal class ContactGroupItemCollection : UncheckList<ContactGroupItem, IContactGroupItem>, IContactGroupItemCollection, ISubCollection
        {
            public ContactGroupItemCollection(Contact contact) : base(contact) { }

            public ContactGroupItemCollection(Contact contact, IEnumerable<IContactGroupItem> list) : base(contact, list) { }

            /// <summary>
            /// Adds a group membership by group ID. Contains can be used first to avoid adding the
            /// same group twice.
            /// </summary>
            public IContactGroupItem Add(int groupid)
            {
                ContactGroupItem item = new ContactGroupItem(this.contact, groupid);
                this.Add(item);
                return item;
            }

            public bool Contains(int groupid)
            {
                foreach (ContactGroupItem item in this)
                {
                    if (item.GroupID == groupid)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Changes nothing when no item has the old ID, for example when it was removed before
            /// the reply came.
            /// </summary>
            public void SetID(int oldid, int id)
            {
                ContactGroupItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }
        }

        internal class ContactTextNamelessItemCollection : UncheckTextItemList<ContactTextNamelessItem, ITextItem>, IContactTextNamelessItemCollection, IContactTextItemCollection<ITextItem>, ISubCollection
        {
            public ContactTextNamelessItemCollection() { }

            public ContactTextNamelessItemCollection(IEnumerable<ITextItem> list) : base(list) { }

            public void SetID(int oldid, int id)
            {
                ContactTextNamelessItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }

            ITextItem IContactTextItemCollection<ITextItem>.Add(string name, string value) { return Add(name, value); }
            ITextItem IContactTextItemCollection<ITextItem>.Add(int name, string value) { return Add(name, value); }
        }

        internal class ContactTextItemCollection : UncheckTextItemList<ContactTextItem, IContactTextItem>, IContactTypedTextItemCollection, IContactTextItemCollection<IContactTextItem>, ISubCollection
        {
            public ContactTextItemCollection() { }

            public ContactTextItemCollection(IEnumerable<IContactTextItem> list) : base(list) { }

            public void SetID(int oldid, int id)
            {
                ContactTextItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }

            IContactTextItem IContactTextItemCollection<IContactTextItem>.Add(string name, string value)
            {
                return Add(name, value);
            }

            IContactTextItem IContactTextItemCollection<IContactTextItem>.Add(int name, string value)
            {
                return Add(name, value);
            }
        }

        internal class ContactAddressItemCollection : UncheckItemList<ContactAddressItem, IContactAddressItem>, IContactAddressItemCollection, ISubCollection
        {
            public ContactAddressItemCollection() { }

            public ContactAddressItemCollection(IEnumerable<IContactAddressItem> list) : base(list) { }

            public void SetID(int oldid, int id)
            {
                ContactAddressItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }
        }

        internal class ContactNamelessItemCollection : UncheckList<ContactNamelessItem, INamelessItem>, IContactNamelessItemCollection, ISubCollection
        {
            public ContactNamelessItemCollection() { }

            public ContactNamelessItemCollection(IEnumerable<INamelessItem> list) : base(list) { }

            public INamelessItem Add(string value)
            {
                var item = new ContactNamelessItem(value);
                base.Add(item);
                return item;
            }

            public void SetID(int oldid, int id)
            {
                ContactNamelessItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }
        }

        internal class ContactOrganizationItemCollection : UncheckItemList<ContactOrganizationItem, IContactOrganizationItem>, IContactOrganizationItemCollection, ISubCollection
        {
            public ContactOrganizationItemCollection() { }

            public ContactOrganizationItemCollection(IEnumerable<IContactOrganizationItem> list) : base(list) { }

            public IContactOrganizationItem Add(string name, string company, string title)
            {
                var item = new ContactOrganizationItem(name, company, title);
                this.Add(item);
                return item;
            }

            public IContactOrganizationItem Add(int name, string company, string title)
            {
                return Add(name.ToString(), company, title);
            }

            public void SetID(int oldid, int id)
            {
                ContactOrganizationItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }
        }

        internal class ContactDateItemCollection : UncheckItemList<ContactDateItem, IContactDateItem>, IContactDateItemCollection, ISubCollection
        {
            public ContactDateItemCollection() { }

            public ContactDateItemCollection(IEnumerable<IContactDateItem> list) : base(list) { }

            public IContactDateItem Add(string name, DateTime value)
            {
                IContactDateItem item = new ContactDateItem(name, value);
                base.Add(item);
                return item;
            }

            public IContactDateItem Add(int name, DateTime value)
            {
                return this.Add(name.ToString(), value);
            }

            public void SetID(int oldid, int id)
            {
                ContactDateItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }
        }
    }
    partial class Contact
    {
        /// <summary>
        /// A contact's membership in one phone group. Its name is looked up live from the phone's
        /// group list.
        /// </summary>
        internal class ContactGroupItem : EditableItem<ContactGroupItem.ContactGroupNodeItem>, IContactGroupItem, ICloneable
        {
            Contact contact;

            public int ID
            {
                get { return _item.ID; }
                set { _item.ID = value; }
            }

            public int GroupID
            {
                get { return _item.GroupID; }
                set { _item.GroupID = value; }
            }

            public string Name
            {
                get
                {
                    // A group missing from the phone's list gives an empty name rather than null.
                    var group = contact.Android.Groups.Find(this.GroupID);
                    if (group != null)
                    {
                        return group.Name;
                    }
                    return string.Empty;
                }
            }

            public ContactGroupItem() { }

            /// <summary>
            /// Sets the contact back-reference, which Name needs; an item built with the
            /// parameterless constructor has no contact to look up.
            /// </summary>
            internal ContactGroupItem(Contact contact, int groupid)
            {
                this.contact = contact;
                this._item.GroupID = groupid;
            }

            internal ContactGroupItem(Contact contact, ContactResponse.GroupItem item)
            {
                this.contact = contact;
                this._item.Parse(item);
            }

            public virtual object Clone()
            {
                // The memberwise copy keeps the same contact reference, and only the node data
                // gets its own copy.
                var cgi = (ContactGroupItem)this.MemberwiseClone();
                cgi._item = (ContactGroupNodeItem)_item.Clone();
                return cgi;
            }

            public class ContactGroupNodeItem : XDataItem
            {
                public int ID;
                public int GroupID;

                public ContactGroupNodeItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                public void Parse(ContactResponse.GroupItem item)
                {
                    ID = item.id;
                    GroupID = item.groupid;
                }

                public ContactResponse.GroupItem Node(DataItemState dstate)
                {
                    var items = new ContactResponse.GroupItem();
                    items.id = this.ID;

                    // Add falls through to Update so a new item sends its full data plus the Add
                    // flag. Update sends only data, with no state. Remove sends the ID with the
                    // Remove flag.
                    switch (dstate)
                    {
                        case DataItemState.Add:
                            items.state = DataUpdateState.Add;
                            goto case DataItemState.Update;
                        case DataItemState.Update:
                            items.id = this.ID;
                            items.groupid = this.GroupID;
                            break;
                        case DataItemState.Remove:
                            items.state = DataUpdateState.Remove;
                            break;
                    }

                    return items;
                }
            }
        }

        internal class ContactTextNamelessItem : EditableItem<ContactTextNamelessItem.TextItem>, ITextItem, ICloneable
        {
            public int ID
            {
                get { return _item.ID; }
                set { _item.ID = value; }
            }

            public string Name
            {
                get { return _item.Name; }
                set { _item.Name = value; }
            }

            public string Value
            {
                get { return _item.Value; }
                set { _item.Value = value; }
            }

            public int Primary
            {
                get { return _item.Primary; }
                set { _item.Primary = value; }
            }


            public ContactTextNamelessItem() { }

            public ContactTextNamelessItem(ContactResponse.TextItem item)
            {
                this._item.Parse(item);
            }

            /// <summary>
            /// Lets a value-only entry, such as a website, be kept in the text collection; its Name
            /// stays null.
            /// </summary>
            public ContactTextNamelessItem(ContactResponse.NamelessItem item)
            {
                this.ID = item.id;
                this.Value = item.value;
            }

            public ContactTextNamelessItem(string name, string value)
            {
                Name = name;
                Value = value;
            }

            public virtual object Clone()
            {
                var cgi = (ContactTextNamelessItem)this.MemberwiseClone();
                cgi._item = (TextItem)_item.Clone();
                return cgi;
            }

            public class TextItem : XDataItem
            {
                public int ID;
                public string Name;
                public string Value;
                public int Primary;

                public TextItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                public void Parse(ContactResponse.TextItem item)
                {
                    this.ID = item.id;
                    this.Name = item.name;
                    this.Value = item.value;
                    this.Primary = item.primary;
                }

                public ContactResponse.TextItem Node(DataItemState dstate)
                {
                    var items = new ContactResponse.TextItem();

                    items.id = this.ID;

                    switch (dstate)
                    {
                        case DataItemState.Add:
                            items.state = DataUpdateState.Add;
                            goto case DataItemState.Update;
                        case DataItemState.Update:
                            items.name = this.Name;
                            items.value = this.Value;
                            items.primary = this.Primary;
                            break;
                        case DataItemState.Remove:
                            items.state = DataUpdateState.Remove;
                            break;
                    }

                    return items;
                }



                public ContactResponse.NamelessItem NamelessNode(DataItemState dstate)
                {
                    var items = new ContactResponse.NamelessItem();

                    items.id = this.ID;

                    switch (dstate)
                    {
                        case DataItemState.Add:
                            items.state = DataUpdateState.Add;
                            goto case DataItemState.Update;
                        case DataItemState.Update:
                            items.value = this.Value;
                            break;
                        case DataItemState.Remove:
                            items.state = DataUpdateState.Remove;
                            break;
                    }

                    return items;
                }
            }
        }

        internal class ContactTextItem : EditableItem<ContactTextItem.TextItem>, IContactTextItem, ICloneable
        {
            public int ID
            {
                get { return _item.ID; }
                set { _item.ID = value; }
            }

            public string Name
            {
                get { return _item.Name; }
                set { _item.Name = value; }
            }

            public string DefaultName
            {
                get { return _item.DefaultName; }
                set { _item.DefaultName = value; }
            }

            public string Value
            {
                get { return _item.Value; }
                set { _item.Value = value; }
            }

            public int Primary
            {
                get { return _item.Primary; }
                set { _item.Primary = value; }
            }

            public ContactTextItem() { }

            public ContactTextItem(ContactResponse.TextItem item)
            {
                this._item.Parse(item);
            }

            public ContactTextItem(ContactResponse.NamelessItem item)
            {
                this.ID = item.id;
                this.Value = item.value;
            }

            public ContactTextItem(string name, string value)
            {
                Name = name;
                Value = value;
            }

            public virtual object Clone()
            {
                var cgi = (ContactTextItem)this.MemberwiseClone();
                cgi._item = (TextItem)_item.Clone();
                return cgi;
            }

            public class TextItem : XDataItem
            {
                public int ID;
                public string Name;
                /// <summary>
                /// DefaultName holds the name that came from the phone, so an item whose Name has
                /// been cleared is still sent with a type.
                /// </summary>
                public string DefaultName;
                public string Value;
                public int Primary;

                public TextItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                public void Parse(ContactResponse.TextItem item)
                {
                    this.ID = item.id;
                    this.Name = item.name;
                    this.DefaultName = item.name;
                    this.Value = item.value;
                    this.Primary = item.primary;
                }

                public ContactResponse.TextItem Node(DataItemState dstate)
                {
                    var items = new ContactResponse.TextItem();

                    items.id = this.ID;

                    switch (dstate)
                    {
                        case DataItemState.Add:
                            items.state = DataUpdateState.Add;
                            goto case DataItemState.Update;
                        case DataItemState.Update:
                            items.name = this.Name;
                            // An empty name is replaced by the name loaded from the phone, so a
                            // blank label is not sent as the type.
                            if (string.IsNullOrEmpty(items.name))
                            {
                                items.name = this.DefaultName;
                            }
                            items.value = this.Value;
                            items.primary = this.Primary;
                            break;
                        case DataItemState.Remove:
                            items.state = DataUpdateState.Remove;
                            break;
                    }

                    return items;
                }

                public ContactResponse.NamelessItem NamelessNode(DataItemState dstate)
                {
                    var items = new ContactResponse.NamelessItem();

                    items.id = this.ID;

                    switch (dstate)
                    {
                        case DataItemState.Add:
                            items.state = DataUpdateState.Add;
                            goto case DataItemState.Update;
                        case DataItemState.Update:
                            items.value = this.Value;
                            break;
                        case DataItemState.Remove:
                            items.state = DataUpdateState.Remove;
                            break;
                    }

                    return items;
                }
            }
        }

        internal class ContactNamelessItem : EditableItem<ContactNamelessItem.NamelessItem>, INamelessItem, ICloneable
        {
            public int ID
            {
                get { return _item.ID; }
                set { _item.ID = value; }
            }

            public string Value
            {
                get { return _item.Value; }
                set { _item.Value = value; }
            }

            public ContactNamelessItem() { }

            public ContactNamelessItem(string value)
            {
                this._item.Value = value;
            }

            public ContactNamelessItem(ContactResponse.NamelessItem item)
            {
                this._item.Parse(item);
            }

            public virtual object Clone()
            {
                var cgi = (ContactNamelessItem)this.MemberwiseClone();
                cgi._item = (NamelessItem)_item.Clone();
                return cgi;
            }

            public class NamelessItem : XDataItem
            {
                public int ID;
                public string Value;

                public NamelessItem()
                {
                    this.ID = new Random(Guid.NewGuid().GetHashCode()).Next();
                }

                public void Parse(ContactResponse.NamelessItem item)
                {
                    this.ID = item.id;
                    this.Value = item.value;
                }

                public ContactResponse.NamelessItem Node(DataItemState dstate)
                {
                    var items = new ContactResponse.NamelessItem();
                    items.id = this.ID;

                    // Same result as the fall-through used in the other items: Add sends the value
                    // and the Add flag.
                    switch (dstate)
                    {
                        case DataItemState.Add:
                            items.state = DataUpdateState.Add;
                            items.value = this.Value;
                            break;
                        case DataItemState.Update:
                            items.value = this.Value;
                            break;
                        case DataItemState.Remove:
                            items.state = DataUpdateState.Remove;
                            break;
                    }

                    return items;
                }
            }
        }

        internal class ContactAddressItem : EditableItem<ContactAddressItem.AddressItem>, IContactAddressItem, ICloneable
        {
            public int ID
            {
                get { return _item.ID; }
                set { _item.ID = value; }
            }

            public string Name
            {
                get { return _item.Name; }
                set { _item.Name = value; }
            }

            public string Address
            {
                get { return _item.Address; }
                set { _item.Address = value; }
            }

            public string Country
            {
                get { return _item.Country; }
                set { _item.Country = value; }
            }

            public string Province
            {
                get { return _item.Province; }
                set { _item.Province = value; }
            }

            public string City
            {
                get { return _item.City; }
                set { _item.City = value; }
            }

            public string Street
            {
                get { return _item.Street; }
                set { _item.Street = value; }
            }

            public string PostCode
            {
                get { return _item.PostCode; }
                set { _item.PostCode = value; }
            }

            public string PoBox
            {
                get { return _item.PoBox; }
                set { _item.PoBox = value; }
            }

            public string NeighborHood
            {
                get { return _item.NeighborHood; }
                set { _item.NeighborHood = value; }
            }


            public ContactAddressItem() { }

            public ContactAddressItem(ContactResponse.AddressItem item)
            {
                this._item.Parse(item);
            }

            public ContactAddressItem(string name)
            {
                Name = name;
            }

            public virtual object Clone()
            {
                var cgi = (ContactAddressItem)this.MemberwiseClone();
                cgi._item = (AddressItem)_item.Clone();
                return cgi;
            }

            public class AddressItem : XDataItem
            {
                public int ID;
                public string Name;
                public string Address;
                public string Country;
                public string Province;
                public string City;
                public string Street;
                public string PostCode;
                public string PoBox;
                public string NeighborHood;

                public AddressItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                public void Parse(ContactResponse.AddressItem item)
                {
                    this.ID = item.id;
                    this.Name = item.name;
                    this.Address = item.address;
                    this.Country = item.country;
                    this.Province = item.province;
                    this.City = item.city;
                    this.Street = item.street;
                    this.PostCode = item.postcode;
                    this.PoBox = item.pobox;
                    this.NeighborHood = item.neighborhood;
                }

                public ContactResponse.AddressItem Node(DataItemState dstate)
                {
                    var items = new ContactResponse.AddressItem();
                    items.id = this.ID;

                    switch (dstate)
                    {
                        case DataItemState.Add:
                            items.state = DataUpdateState.Add;
                            goto case DataItemState.Update;
                        case DataItemState.Update:
                            items.name = this.Name;
                            items.address = this.Address;
                            items.country = this.Country;
                            items.province = this.Province;
                            items.city = this.City;
                            items.street = this.Street;
                            items.postcode = this.PostCode;
                            items.pobox = this.PoBox;
                            items.neighborhood = this.NeighborHood;
                            break;
                        case DataItemState.Remove:
                            items.state = DataUpdateState.Remove;
                            break;
                    }

                    return items;
                }
            }
        }

        internal class ContactOrganizationItem : EditableItem<ContactOrganizationItem.OrganizationItem>, IContactOrganizationItem, ICloneable
        {
            public int ID
            {
                get { return _item.ID; }
                set { _item.ID = value; }
            }

            public string Name
            {
                get { return _item.Name; }
                set { _item.Name = value; }
            }

            public string Company
            {
                get { return _item.Company; }
                set { _item.Company = value; }
            }

            public string Department
            {
                get { return _item.Department; }
                set { _item.Department = value; }
            }

            public string JobDescription
            {
                get { return _item.JobDescription; }
                set { _item.JobDescription = value; }
            }

            public string Title
            {
                get { return _item.Title; }
                set { _item.Title = value; }
            }

            public string Symbol
            {
                get { return _item.Symbol; }
                set { _item.Symbol = value; }
            }

            public string PhoneticName
            {
                get { return _item.PhoneticName; }
                set { _item.PhoneticName = value; }
            }

            public string OfficeLocation
            {
                get { return _item.OfficeLocation; }
                set { _item.OfficeLocation = value; }
            }


            public ContactOrganizationItem() { }

            public ContactOrganizationItem(string name, string company, string title)
            {
                this.Name = name;
                this.Company = company;
                this.Title = title;
            }

            public ContactOrganizationItem(ContactResponse.OrganizationItem item)
            {
                this._item.Parse(item);
            }

            public virtual object Clone()
            {
                var cgi = (ContactOrganizationItem)this.MemberwiseClone();
                cgi._item = (OrganizationItem)_item.Clone();
                return cgi;
            }

            public class OrganizationItem : XDataItem
            {
                public int ID;
                public string Name;
                public string Company;
                public string Department;
                public string JobDescription;
                public string Title;
                public string Symbol;
                public string PhoneticName;
                public string OfficeLocation;

                public OrganizationItem()
                {
                    this.ID = new Random(Guid.NewGuid().GetHashCode()).Next();
                }

                public void Parse(ContactResponse.OrganizationItem item)
                {
                    this.ID = item.id;
                    this.Name = item.name;
                    this.Company = item.company;
                    this.Department = item.department;
                    this.JobDescription = item.jobdescription;
                    this.Title = item.title;
                    this.Symbol = item.symbol;
                    this.PhoneticName = item.phoneticname;
                    this.OfficeLocation = item.officelocation;
                }

                public ContactResponse.OrganizationItem Node(DataItemState dstate)
                {
                    var items = new ContactResponse.OrganizationItem();
                    items.id = this.ID;

                    switch (dstate)
                    {
                        case DataItemState.Add:
                            items.state = DataUpdateState.Add;
                            goto case DataItemState.Update;
                        case DataItemState.Update:
                            items.name = this.Name;
                            items.company = this.Company;
                            items.department = this.Department;
                            items.jobdescription = this.JobDescription;
                            items.title = this.Title;
                            items.symbol = this.Symbol;
                            items.phoneticname = this.PhoneticName;
                            items.officelocation = this.OfficeLocation;
                            break;
                        case DataItemState.Remove:
                            items.state = DataUpdateState.Remove;
                            break;
                    }

                    return items;
                }
            }
        }

        internal class ContactDateItem : EditableItem<ContactDateItem.DateItem>, IContactDateItem, ICloneable
        {
            public DateTime Value
            {
                get { return _item.Value; }
                set { _item.Value = value; }
            }

            public int ID
            {
                get { return _item.ID; }
                set { _item.ID = value; }
            }

            public string Name
            {
                get { return _item.Name; }
                set { _item.Name = value; }
            }

            public ContactDateItem() { }

            public ContactDateItem(string name, DateTime value)
            {
                Name = name;
                Value = value;
            }

            public ContactDateItem(ContactResponse.TextItem item)
            {
                this._item.Parse(item);
            }

            public virtual object Clone()
            {
                var cgi = (ContactDateItem)this.MemberwiseClone();
                cgi._item = (DateItem)_item.Clone();
                return cgi;
            }

            public class DateItem : XDataItem
            {
                public int ID;
                public string Name;
                public DateTime Value;
                public bool Primary;

                public DateItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                /// <summary>
                /// A value that parses neither way is left as DateTime.MinValue, because TryParse
                /// sets its output to MinValue when it fails.
                /// </summary>
                public void Parse(ContactResponse.TextItem item)
                {
                    this.ID = item.id;
                    this.Name = item.name;
                    this.Primary = (item.primary != 0);

                    // The exact format is tried first, then a general invariant-culture parse.
                    // Both treat unzoned input as UTC, and the result is kept in UTC.
                    if (!DateTime.TryParseExact(item.value, DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out this.Value))
                    {
                        DateTime.TryParse(item.value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out this.Value);
                    }
                    this.Value = Value.ToUniversalTime();
                }

                public ContactResponse.TextItem Node(DataItemState dstate)
                {
                    var items = new ContactResponse.TextItem();
                    items.id = this.ID;

                    switch (dstate)
                    {
                        case DataItemState.Add:
                            items.state = DataUpdateState.Add;
                            goto case DataItemState.Update;
                        case DataItemState.Update:
                            items.name = this.Name;
                            items.primary = this.Primary ? 1 : 0;
                            // Dates are sent in the same DateTimeFormat and culture used when
                            // parsing, so a value that comes in can be sent back unchanged.
                            items.value = this.Value.ToString(DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case DataItemState.Remove:
                            items.state = DataUpdateState.Remove;
                            break;
                    }

                    return items;
                }
            }
        }
    }
}
