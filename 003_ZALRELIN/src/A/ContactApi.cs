/*
 * Supplies the contact's detail lists and the items they hold. UncheckList and its two subclasses
 * add item creation, lookup by id and lookup by label on top of DataItemList. Each concrete
 * collection fixes the item type, adds the Add overloads its contract needs and implements SetID,
 * so reply handling can replace a temporary id with the phone's. Each item keeps its values in a
 * nested XDataItem held in QT, which draws a random id when created, reads a phone node in Parse
 * and writes one in Node, where the state decides what is sent.
 */
namespace A
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;
    // The detail lists and items of another version's contact model, joined as in Contact.cs:
    // EditableItem<> = XKQ<> (_item = QT, State = WY), XDataItem = NKQ, DataItemState = RKQ, the
    // lists' contracts IUncheckList<>/IContactItemCollection<>/IContactTextItemCollection<> =
    // 019's MRP<>/ARP<>/TRP<> (their Add/Find = Z/UQ), the items' = QMP, VMP, OMP, PMP, SMP, NMP,
    // WMP (IEditableItem = IKQ, IDataItem = DMP, IContactItem = LMP: a name IB).
    using XDataItem = A.NKQ;
    using DataItemState = A.RKQ;
    using IEditableItem = A.IKQ;
    using IDataItem = A.DMP;
    using IContactItem = A.LMP;
    using IContactGroupItem = A.QMP;
    using ITextItem = A.VMP;
    using IContactTextItem = A.OMP;
    using INamelessItem = A.PMP;
    using IContactAddressItem = A.SMP;
    using IContactOrganizationItem = A.NMP;
    using IContactDateItem = A.WMP;
    using IContactGroupItemCollection = A.JRP;
    using IContactTextNamelessItemCollection = A.HRP;
    using IContactTypedTextItemCollection = A.ZRP;
    using IContactAddressItemCollection = A.KRP;
    using IContactOrganizationItemCollection = A.YRP;
    using IContactNamelessItemCollection = A.GRP;
    using IContactDateItemCollection = A.ERP;

    partial class Contact
    {
        internal partial class UncheckList<T, U> : DataItemList<T, U>, MRP<U> where T : class, IEditableItem, U, new() where U : class, IDataItem
        {
            /// <summary>
            /// The owning contact, set only by the constructors that take one. Lists built without
            /// it leave it null, and only the group collection reads it.
            /// </summary>
            protected Contact contact;

            public UncheckList() : base() { }

            public UncheckList(Contact contact) : base()
            {
                this.contact = contact;
            }

            /// <summary>
            /// this(list) runs first, so the items are cloned and added before contact is assigned.
            /// </summary>
            public UncheckList(Contact contact, IEnumerable<U> list) : this(list)
            {
                this.contact = contact;
            }

            /// <summary>
            /// A copy of another detail list (Contact.Clone): each of its items cloned (the
            /// contracts' items are cloneable) and held by this list. Written from its callers, as
            /// Find(int) is; no file holds either.
            /// </summary>
            public UncheckList(IEnumerable<U> list) : base()
            {
                foreach (U item in list)
                {
                    // Each clone is cast back to T; an item of another class in the source would
                    // throw an InvalidCastException here.
                    this.ListAdd((T)item.Clone());
                }
            }

            /// <summary>
            /// The item whose id (XJP.NL) is the given one, or null: the lookup MRP.UQ and the
            /// collections' SetID (a reply's old id) call.
            /// </summary>
            public T Find(int id)
            {
                // Scans a ToArray snapshot and returns the first match, so with duplicate ids the
                // earliest item wins. Every item type in this namespace answers NL with its ID.
                foreach (T item in this.ToArray())
                {
                    if (item.NL == id)
                    {
                        return item;
                    }
                }
                return null;
            }

            #region MRP<U> (IUncheckList<U>) 成员

            /// <summary>
            /// Creates a T through its parameterless constructor and adds it. It is virtual so
            /// ContactGroupItemCollection can build its items with the owning contact instead.
            /// </summary>
            public virtual T Add()
            {
                var item = new T();
                this.Add(item);
                return item;
            }

            /// <summary>
            /// The contract's Z, UQ and RejectChanges forward to Add, Find and the base list's
            /// RejectChanges.
            /// </summary>
            U MRP<U>.Z()
            {
                return this.Add();
            }

            U MRP<U>.UQ(int id)
            {
                return this.Find(id);
            }

            void MRP<U>.RejectChanges()
            {
                base.RejectChanges();
            }

            #endregion
        }

        /// <summary>
        /// Adds creation and lookup by label, read through IB, for the lists whose items carry one.
        /// </summary>
        internal class UncheckItemList<T, U> : UncheckList<T, U>, ARP<U> where T : class, IEditableItem, U, new() where U : class, IContactItem
        {
            public UncheckItemList() { }

            public UncheckItemList(IEnumerable<U> list) : base(list) { }

            /// <summary>
            /// Returns the first item whose IB equals name under string.Equals, which is ordinal
            /// and case-sensitive. Two nulls count as equal, so Find(null) returns the first
            /// unlabelled item. Unlike Find(int), it walks the list directly rather than a
            /// snapshot.
            /// </summary>
            public U Find(string name)
            {
                foreach (T item in this)
                {
                    string itemName = item.IB;
                    if (string.Equals(itemName, name))
                    {
                        return item;
                    }
                }
                return null;
            }

            #region ARP<U> (IContactItemCollection<T>) 成员

            /// <summary>
            /// base.Add() calls UncheckList's own Add() even in a subclass that overrides it, so
            /// the item always comes from T's parameterless constructor before its label is set.
            /// </summary>
            public U Add(string name)
            {
                var item = base.Add();
                item.IB = name;
                return item;
            }

            /// <summary>
            /// A numeric label is stored as its decimal text: Add(3) labels the item "3".
            /// </summary>
            public U Add(int name)
            {
                return this.Add(name.ToString());
            }

            /// <summary>
            /// ARP's two Z members forward to the Add overloads above.
            /// </summary>
            U ARP<U>.Z(string name)
            {
                return this.Add(name);
            }

            U ARP<U>.Z(int name)
            {
                return this.Add(name);
            }

            #endregion

        }

        /// <summary>
        /// For items that carry a value beside the label; the value is written through KO.
        /// </summary>
        internal class UncheckTextItemList<T, U> : UncheckItemList<T, U> where T : class, IEditableItem, U, new() where U : class, ITextItem
        {
            public UncheckTextItemList() { }

            public UncheckTextItemList(IEnumerable<U> list) : base(list) { }

            /// <summary>
            /// The item is added to the list by Add(name) first and only then gets its value.
            /// </summary>
            public U Add(string name, string value)
            {
                var item = Add(name);
                item.KO = value;
                return item;
            }

            /// <summary>
            /// Numeric label as decimal text first: Add(1, "x") gives label "1" and value "x".
            /// </summary>
            public U Add(int name, string value)
            {
                return Add(name.ToString(), value);
            }
        }

        /// <summary>
        /// Group memberships. A membership needs the owning contact to resolve its name, so every
        /// Add here passes this.contact.
        /// </summary>
        internal class ContactGroupItemCollection : UncheckList<ContactGroupItem, IContactGroupItem>, IContactGroupItemCollection, ISubCollection
        {
            public ContactGroupItemCollection(Contact contact) : base(contact) { }

            public ContactGroupItemCollection(Contact contact, IEnumerable<IContactGroupItem> list) : base(contact, list) { }

            /// <summary>
            /// Overrides the parameterless Add, because the base version would use
            /// ContactGroupItem's parameterless constructor, which leaves contact null. The new
            /// membership's GroupID starts at 0 until it is set.
            /// </summary>
            public override ContactGroupItem Add()
            {
                ContactGroupItem item = new ContactGroupItem(this.contact, 0);
                this.Add(item);
                return item;
            }

            /// <summary>
            /// Adds a membership for the given group. Nothing checks Contains first, so the same
            /// group id added twice gives two items.
            /// </summary>
            public IContactGroupItem Add(int groupid)
            {
                ContactGroupItem item = new ContactGroupItem(this.contact, groupid);
                this.Add(item);
                return item;
            }

            QMP JRP.Z(int groupid)
            {
                return Add(groupid);
            }

            /// <summary>
            /// Compares GroupID, the group's id, not the membership's own ID that Find and SetID
            /// use.
            /// </summary>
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
            /// Finds the membership by its temporary id and gives it the phone's id; an unknown
            /// oldid leaves the list unchanged.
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

        /// <summary>
        /// Lists of labelled text values; Contact keeps its numbers, emails, websites and sips in
        /// this type.
        /// </summary>
        internal class ContactTextNamelessItemCollection : UncheckTextItemList<ContactTextNamelessItem, ITextItem>, IContactTextNamelessItemCollection, TRP<ITextItem>, ISubCollection
        {
            public ContactTextNamelessItemCollection() { }

            public ContactTextNamelessItemCollection(IEnumerable<ITextItem> list) : base(list) { }

            /// <summary>
            /// The same id swap as in the other lists: the item whose ID is oldid takes id, and no
            /// match changes nothing.
            /// </summary>
            public void SetID(int oldid, int id)
            {
                ContactTextNamelessItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }

            /// <summary>
            /// TRP's Z members forward to the Add(name, value) overloads inherited from
            /// UncheckTextItemList.
            /// </summary>
            ITextItem TRP<ITextItem>.Z(string name, string value) { return Add(name, value); }
            ITextItem TRP<ITextItem>.Z(int name, string value) { return Add(name, value); }
        }

        /// <summary>
        /// The list Contact keeps as _ims. Its items also remember the label the phone sent, as
        /// DefaultName.
        /// </summary>
        internal class ContactTextItemCollection : UncheckTextItemList<ContactTextItem, IContactTextItem>, IContactTypedTextItemCollection, TRP<IContactTextItem>, ISubCollection
        {
            public ContactTextItemCollection() { }

            public ContactTextItemCollection(IEnumerable<IContactTextItem> list) : base(list) { }

            /// <summary>
            /// Renames the item carrying oldid; an unknown oldid is ignored.
            /// </summary>
            public void SetID(int oldid, int id)
            {
                ContactTextItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }

            IContactTextItem TRP<IContactTextItem>.Z(string name, string value)
            {
                return Add(name, value);
            }

            IContactTextItem TRP<IContactTextItem>.Z(int name, string value)
            {
                return Add(name, value);
            }
        }

        /// <summary>
        /// Postal addresses. Items are created by label alone through the inherited Add(name), and
        /// their parts are set afterwards.
        /// </summary>
        internal class ContactAddressItemCollection : UncheckItemList<ContactAddressItem, IContactAddressItem>, IContactAddressItemCollection, ISubCollection
        {
            public ContactAddressItemCollection() { }

            public ContactAddressItemCollection(IEnumerable<IContactAddressItem> list) : base(list) { }

            /// <summary>
            /// Id swap driven by Contact.SetSubID after an add or update reply.
            /// </summary>
            public void SetID(int oldid, int id)
            {
                ContactAddressItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }
        }

        /// <summary>
        /// Label-free values; Contact keeps its nicknames and notes in this type.
        /// </summary>
        internal class ContactNamelessItemCollection : UncheckList<ContactNamelessItem, INamelessItem>, IContactNamelessItemCollection, ISubCollection
        {
            public ContactNamelessItemCollection() { }

            public ContactNamelessItemCollection(IEnumerable<INamelessItem> list) : base(list) { }

            /// <summary>
            /// The item is built with its value before base.Add, so it is complete when the list
            /// records it.
            /// </summary>
            public INamelessItem Add(string value)
            {
                var item = new ContactNamelessItem(value);
                base.Add(item);
                return item;
            }

            /// <summary>
            /// GRP's Z forwards to Add(value).
            /// </summary>
            PMP GRP.Z(string value)
            {
                return Add(value);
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

        /// <summary>
        /// Organizations, creatable from name, company and title at once.
        /// </summary>
        internal class ContactOrganizationItemCollection : UncheckItemList<ContactOrganizationItem, IContactOrganizationItem>, IContactOrganizationItemCollection, ISubCollection
        {
            public ContactOrganizationItemCollection() { }

            public ContactOrganizationItemCollection(IEnumerable<IContactOrganizationItem> list) : base(list) { }

            /// <summary>
            /// Builds the item complete and adds it through this.Add.
            /// </summary>
            public IContactOrganizationItem Add(string name, string company, string title)
            {
                var item = new ContactOrganizationItem(name, company, title);
                this.Add(item);
                return item;
            }

            /// <summary>
            /// Numeric name as decimal text, as in UncheckItemList.Add(int).
            /// </summary>
            public IContactOrganizationItem Add(int name, string company, string title)
            {
                return Add(name.ToString(), company, title);
            }

            /// <summary>
            /// Renames the organization carrying oldid; an unknown oldid is ignored.
            /// </summary>
            public void SetID(int oldid, int id)
            {
                ContactOrganizationItem item = this.Find(oldid);
                if (item != null)
                {
                    item.ID = id;
                }
            }
        }

        /// <summary>
        /// Dates, created from a label and a DateTime; DateItem.Node sends the value as
        /// year-month-day text.
        /// </summary>
        internal class ContactDateItemCollection : UncheckItemList<ContactDateItem, IContactDateItem>, IContactDateItemCollection, ISubCollection
        {
            public ContactDateItemCollection() { }

            public ContactDateItemCollection(IEnumerable<IContactDateItem> list) : base(list) { }

            /// <summary>
            /// The item is typed as IContactDateItem before base.Add and returned as such.
            /// </summary>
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

            /// <summary>
            /// Renames the date carrying oldid; an unknown oldid is ignored.
            /// </summary>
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
        /// One group membership. ID is the membership's own id and GroupID is the group's id.
        /// </summary>
        internal class ContactGroupItem : XKQ<ContactGroupItem.ContactGroupNodeItem>, IContactGroupItem, ICloneable
        {
            Contact contact;

            public int ID
            {
                get { return QT.ID; }
                set { QT.ID = value; }
            }

            public int GroupID
            {
                get { return QT.GroupID; }
                set { QT.GroupID = value; }
            }

            /// <summary>
            /// Resolved on each read: the phone's BO.UQ is asked for the group with this GroupID,
            /// and a null result gives an empty string. It reads contact, which an item from the
            /// parameterless constructor does not have.
            /// </summary>
            public string Name
            {
                get
                {
                    var group = contact.Android.BO.UQ(this.GroupID);
                    if (group != null)
                    {
                        return group.IB;
                    }
                    return string.Empty;
                }
            }

            /// <summary>
            /// Leaves contact null; the collection's Add overloads use the constructors below
            /// instead.
            /// </summary>
            public ContactGroupItem() { }

            internal ContactGroupItem(Contact contact, int groupid)
            {
                this.contact = contact;
                this.QT.GroupID = groupid;
            }

            internal ContactGroupItem(Contact contact, ContactResponse.GroupItem item)
            {
                this.contact = contact;
                this.QT.Parse(item);
            }

            // QMP (019's group membership) through the readable members: EO the group's id, IB its
            // name.
            int XJP.NL { get { return ID; } }
            /// <summary>
            /// IB has no setter here because the name is looked up from GroupID rather than stored.
            /// </summary>
            int IContactGroupItem.EO { get { return GroupID; } set { GroupID = value; } }
            string IContactGroupItem.IB { get { return Name; } }

            /// <summary>
            /// MemberwiseClone is shallow, so the copy would share this item's QT. The second step
            /// replaces the copy's QT with the result of QT.Clone(). The contact reference is
            /// carried over as it is.
            /// </summary>
            public virtual object Clone()
            {
                var cgi = (ContactGroupItem)this.MemberwiseClone();
                cgi.QT = (ContactGroupNodeItem)QT.Clone();
                return cgi;
            }

            /// <summary>
            /// The membership's stored fields: its own id and the group's id.
            /// </summary>
            public class ContactGroupNodeItem : XDataItem
            {
                public int ID;
                public int GroupID;

                /// <summary>
                /// A random temporary id seeded from a new Guid's hash, like every node type here;
                /// the add reply's SetID replaces it.
                /// </summary>
                public ContactGroupNodeItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                /// <summary>
                /// Takes both ids from the phone node as they are.
                /// </summary>
                public void Parse(ContactResponse.GroupItem item)
                {
                    ID = item.id;
                    GroupID = item.groupid;
                }

                /// <summary>
                /// Add sets the Add mark and falls through to Update, which writes id and groupid;
                /// Update alone sends them without a mark. Remove sends the id and the Remove mark,
                /// and any other state sends the bare id. For example, an added membership with ID
                /// 900 and GroupID 4 gives id 900, groupid 4, state Add.
                /// </summary>
                public ContactResponse.GroupItem Node(DataItemState dstate)
                {
                    var items = new ContactResponse.GroupItem();
                    items.id = this.ID;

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

        /// <summary>
        /// A labelled text value; Primary is an int flag passed on as the phone sends it.
        /// </summary>
        internal class ContactTextNamelessItem : XKQ<ContactTextNamelessItem.TextItem>, ITextItem, ICloneable
        {
            public int ID
            {
                get { return QT.ID; }
                set { QT.ID = value; }
            }

            public string Name
            {
                get { return QT.Name; }
                set { QT.Name = value; }
            }

            public string Value
            {
                get { return QT.Value; }
                set { QT.Value = value; }
            }

            public int Primary
            {
                get { return QT.Primary; }
                set { QT.Primary = value; }
            }


            public ContactTextNamelessItem() { }

            public ContactTextNamelessItem(ContactResponse.TextItem item)
            {
                this.QT.Parse(item);
            }

            /// <summary>
            /// Built from a nameless node, as for websites: only ID and Value are taken, Name stays
            /// null and Primary stays 0.
            /// </summary>
            public ContactTextNamelessItem(ContactResponse.NamelessItem item)
            {
                this.ID = item.id;
                this.Value = item.value;
            }

            /// <summary>
            /// For values made in code; QT's random id stays until a reply renames it.
            /// </summary>
            public ContactTextNamelessItem(string name, string value)
            {
                Name = name;
                Value = value;
            }

            // VMP (019's labelled value) through the readable members: IB the label, KO the value,
            // FO the primary flag.
            int XJP.NL { get { return ID; } }
            string LMP.IB { get { return Name; } set { Name = value; } }
            string ITextItem.KO { get { return Value; } set { Value = value; } }
            int ITextItem.FO { get { return Primary; } set { Primary = value; } }

            /// <summary>
            /// The same shallow copy with a replaced QT as ContactGroupItem.Clone.
            /// </summary>
            public virtual object Clone()
            {
                var cgi = (ContactTextNamelessItem)this.MemberwiseClone();
                cgi.QT = (TextItem)QT.Clone();
                return cgi;
            }

            /// <summary>
            /// The stored label, value and primary flag, with the id the phone or the random draw
            /// gives.
            /// </summary>
            public class TextItem : XDataItem
            {
                public int ID;
                public string Name;
                public string Value;
                public int Primary;

                /// <summary>
                /// A random temporary id, replaced through SetID once the phone answers.
                /// </summary>
                public TextItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                /// <summary>
                /// Copies the phone node field by field, the id included.
                /// </summary>
                public void Parse(ContactResponse.TextItem item)
                {
                    this.ID = item.id;
                    this.Name = item.name;
                    this.Value = item.value;
                    this.Primary = item.primary;
                }

                /// <summary>
                /// Add marks the node and falls into Update, so both send name, value and primary.
                /// Remove sends only id and mark, and any other state only the id.
                /// </summary>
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



                /// <summary>
                /// The value-only form Contact.ContactItem uses for websites; any label on the item
                /// is not sent.
                /// </summary>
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

        /// <summary>
        /// A labelled text value that also remembers, as DefaultName, the label it was loaded with.
        /// </summary>
        internal class ContactTextItem : XKQ<ContactTextItem.TextItem>, IContactTextItem, ICloneable
        {
            public int ID
            {
                get { return QT.ID; }
                set { QT.ID = value; }
            }

            public string Name
            {
                get { return QT.Name; }
                set { QT.Name = value; }
            }

            public string DefaultName
            {
                get { return QT.DefaultName; }
                set { QT.DefaultName = value; }
            }

            public string Value
            {
                get { return QT.Value; }
                set { QT.Value = value; }
            }

            public int Primary
            {
                get { return QT.Primary; }
                set { QT.Primary = value; }
            }

            public ContactTextItem() { }

            public ContactTextItem(ContactResponse.TextItem item)
            {
                this.QT.Parse(item);
            }

            /// <summary>
            /// A nameless node gives only ID and Value; Name and DefaultName both stay null.
            /// </summary>
            public ContactTextItem(ContactResponse.NamelessItem item)
            {
                this.ID = item.id;
                this.Value = item.value;
            }

            /// <summary>
            /// DefaultName stays null here, so clearing Name later leaves no label to fall back on.
            /// </summary>
            public ContactTextItem(string name, string value)
            {
                Name = name;
                Value = value;
            }

            // OMP (019's messaging address) through the readable members; CO, the service the
            // others' contacts keep beside the label, is the label the phone gave (DefaultName):
            // the one member this item has beyond a labelled value (a guess).
            int XJP.NL { get { return ID; } }
            string LMP.IB { get { return Name; } set { Name = value; } }
            string VMP.KO { get { return Value; } set { Value = value; } }
            int VMP.FO { get { return Primary; } set { Primary = value; } }
            string IContactTextItem.CO { get { return DefaultName; } set { DefaultName = value; } }

            /// <summary>
            /// The same shallow copy with a replaced QT as the other items.
            /// </summary>
            public virtual object Clone()
            {
                var cgi = (ContactTextItem)this.MemberwiseClone();
                cgi.QT = (TextItem)QT.Clone();
                return cgi;
            }

            public class TextItem : XDataItem
            {
                public int ID;
                public string Name;
                public string DefaultName;
                public string Value;
                public int Primary;

                public TextItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                /// <summary>
                /// Name and DefaultName both start as the phone's label; later edits change Name,
                /// or DefaultName through its own setter or CO.
                /// </summary>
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
                            // An empty or null Name falls back to DefaultName: an item loaded with
                            // label "Work" and later cleared still goes out as "Work".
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

                /// <summary>
                /// Value-only form, built the same way as ContactTextNamelessItem's.
                /// </summary>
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

        /// <summary>
        /// A bare value without a label.
        /// </summary>
        internal class ContactNamelessItem : XKQ<ContactNamelessItem.NamelessItem>, INamelessItem, ICloneable
        {
            public int ID
            {
                get { return QT.ID; }
                set { QT.ID = value; }
            }

            public string Value
            {
                get { return QT.Value; }
                set { QT.Value = value; }
            }

            public ContactNamelessItem() { }

            /// <summary>
            /// Sets the value straight on QT; the id is QT's random one.
            /// </summary>
            public ContactNamelessItem(string value)
            {
                this.QT.Value = value;
            }

            public ContactNamelessItem(ContactResponse.NamelessItem item)
            {
                this.QT.Parse(item);
            }

            // PMP (019's plain value) through the readable members.
            int XJP.NL { get { return ID; } }
            string INamelessItem.KO { get { return Value; } set { Value = value; } }

            public virtual object Clone()
            {
                var cgi = (ContactNamelessItem)this.MemberwiseClone();
                cgi.QT = (NamelessItem)QT.Clone();
                return cgi;
            }

            public class NamelessItem : XDataItem
            {
                public int ID;
                public string Value;

                /// <summary>
                /// A random temporary id, seeded from a new Guid's hash.
                /// </summary>
                public NamelessItem()
                {
                    this.ID = new Random(Guid.NewGuid().GetHashCode()).Next();
                }

                public void Parse(ContactResponse.NamelessItem item)
                {
                    this.ID = item.id;
                    this.Value = item.value;
                }

                /// <summary>
                /// Add sets the mark and the value, Update the value only, and Remove the mark
                /// only; any other state sends just the id.
                /// </summary>
                public ContactResponse.NamelessItem Node(DataItemState dstate)
                {
                    var items = new ContactResponse.NamelessItem();
                    items.id = this.ID;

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

        /// <summary>
        /// A postal address, held as a free-text Address and its parts, with a label.
        /// </summary>
        internal class ContactAddressItem : XKQ<ContactAddressItem.AddressItem>, IContactAddressItem, ICloneable
        {
            public int ID
            {
                get { return QT.ID; }
                set { QT.ID = value; }
            }

            public string Name
            {
                get { return QT.Name; }
                set { QT.Name = value; }
            }

            public string Address
            {
                get { return QT.Address; }
                set { QT.Address = value; }
            }

            public string Country
            {
                get { return QT.Country; }
                set { QT.Country = value; }
            }

            public string Province
            {
                get { return QT.Province; }
                set { QT.Province = value; }
            }

            public string City
            {
                get { return QT.City; }
                set { QT.City = value; }
            }

            public string Street
            {
                get { return QT.Street; }
                set { QT.Street = value; }
            }

            public string PostCode
            {
                get { return QT.PostCode; }
                set { QT.PostCode = value; }
            }

            public string PoBox
            {
                get { return QT.PoBox; }
                set { QT.PoBox = value; }
            }

            public string NeighborHood
            {
                get { return QT.NeighborHood; }
                set { QT.NeighborHood = value; }
            }


            public ContactAddressItem() { }

            public ContactAddressItem(ContactResponse.AddressItem item)
            {
                this.QT.Parse(item);
            }

            /// <summary>
            /// Label only; the parts are set afterwards through the properties.
            /// </summary>
            public ContactAddressItem(string name)
            {
                Name = name;
            }

            // SMP (019's postal address) through the readable members, as 005's, 007's and 028's
            // addresses map it (LP country, WP province, BP city, VP street, UO address, OP postal
            // code, PP PO box); SP, their extended data, is the phone's neighborhood.
            int XJP.NL { get { return ID; } }
            string LMP.IB { get { return Name; } set { Name = value; } }
            string IContactAddressItem.LP { get { return Country; } set { Country = value; } }
            string IContactAddressItem.WP { get { return Province; } set { Province = value; } }
            string IContactAddressItem.BP { get { return City; } set { City = value; } }
            string IContactAddressItem.VP { get { return Street; } set { Street = value; } }
            string IContactAddressItem.UO { get { return Address; } set { Address = value; } }
            string IContactAddressItem.OP { get { return PostCode; } set { PostCode = value; } }
            string IContactAddressItem.PP { get { return PoBox; } set { PoBox = value; } }
            string IContactAddressItem.SP { get { return NeighborHood; } set { NeighborHood = value; } }

            /// <summary>
            /// The same shallow copy with a replaced QT as the other items.
            /// </summary>
            public virtual object Clone()
            {
                var cgi = (ContactAddressItem)this.MemberwiseClone();
                cgi.QT = (AddressItem)QT.Clone();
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

                /// <summary>
                /// A random temporary id, replaced once the phone answers.
                /// </summary>
                public AddressItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                /// <summary>
                /// Copies all nine text fields and the id from the phone node.
                /// </summary>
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

                /// <summary>
                /// Add marks the node and falls into Update; both send the id and all nine text
                /// fields. Remove sends the id and the mark only.
                /// </summary>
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

        /// <summary>
        /// An organization entry with a label and eight text fields.
        /// </summary>
        internal class ContactOrganizationItem : XKQ<ContactOrganizationItem.OrganizationItem>, IContactOrganizationItem, ICloneable
        {
            public int ID
            {
                get { return QT.ID; }
                set { QT.ID = value; }
            }

            public string Name
            {
                get { return QT.Name; }
                set { QT.Name = value; }
            }

            public string Company
            {
                get { return QT.Company; }
                set { QT.Company = value; }
            }

            public string Department
            {
                get { return QT.Department; }
                set { QT.Department = value; }
            }

            public string JobDescription
            {
                get { return QT.JobDescription; }
                set { QT.JobDescription = value; }
            }

            public string Title
            {
                get { return QT.Title; }
                set { QT.Title = value; }
            }

            public string Symbol
            {
                get { return QT.Symbol; }
                set { QT.Symbol = value; }
            }

            public string PhoneticName
            {
                get { return QT.PhoneticName; }
                set { QT.PhoneticName = value; }
            }

            public string OfficeLocation
            {
                get { return QT.OfficeLocation; }
                set { QT.OfficeLocation = value; }
            }


            public ContactOrganizationItem() { }

            /// <summary>
            /// Name, company and title are set; the other five text fields stay null.
            /// </summary>
            public ContactOrganizationItem(string name, string company, string title)
            {
                this.Name = name;
                this.Company = company;
                this.Title = title;
            }

            public ContactOrganizationItem(ContactResponse.OrganizationItem item)
            {
                this.QT.Parse(item);
            }

            // NMP (019's organization) through the readable members, as 005's, 007's and 028's
            // organizations map it (IP company, NP department, RP job, DW title, MP symbol, JP
            // phonetic name, AP office location).
            int XJP.NL { get { return ID; } }
            string LMP.IB { get { return Name; } set { Name = value; } }
            string IContactOrganizationItem.IP { get { return Company; } set { Company = value; } }
            string IContactOrganizationItem.NP { get { return Department; } set { Department = value; } }
            string IContactOrganizationItem.RP { get { return JobDescription; } set { JobDescription = value; } }
            string IContactOrganizationItem.DW { get { return Title; } set { Title = value; } }
            string IContactOrganizationItem.MP { get { return Symbol; } set { Symbol = value; } }
            string IContactOrganizationItem.JP { get { return PhoneticName; } set { PhoneticName = value; } }
            string IContactOrganizationItem.AP { get { return OfficeLocation; } set { OfficeLocation = value; } }

            /// <summary>
            /// The same shallow copy with a replaced QT as the other items.
            /// </summary>
            public virtual object Clone()
            {
                var cgi = (ContactOrganizationItem)this.MemberwiseClone();
                cgi.QT = (OrganizationItem)QT.Clone();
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

                /// <summary>
                /// A random temporary id, seeded from a new Guid's hash.
                /// </summary>
                public OrganizationItem()
                {
                    this.ID = new Random(Guid.NewGuid().GetHashCode()).Next();
                }

                /// <summary>
                /// Copies every text field and the id from the phone node.
                /// </summary>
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

                /// <summary>
                /// Add and Update send all eight text fields with the id, Add also with its mark.
                /// Remove sends only the id and the mark.
                /// </summary>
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

        /// <summary>
        /// A labelled date. This wrapper exposes no Primary, though DateItem keeps one from Parse
        /// and sends it back.
        /// </summary>
        internal class ContactDateItem : XKQ<ContactDateItem.DateItem>, IContactDateItem, ICloneable
        {
            public DateTime Value
            {
                get { return QT.Value; }
                set { QT.Value = value; }
            }

            public int ID
            {
                get { return QT.ID; }
                set { QT.ID = value; }
            }

            public string Name
            {
                get { return QT.Name; }
                set { QT.Name = value; }
            }

            public ContactDateItem() { }

            /// <summary>
            /// The DateTime is stored as given, Kind included. Node later formats its calendar date
            /// without converting it to another time zone.
            /// </summary>
            public ContactDateItem(string name, DateTime value)
            {
                Name = name;
                Value = value;
            }

            /// <summary>
            /// Dates travel as text nodes; DateItem.Parse turns the value text into a DateTime.
            /// </summary>
            public ContactDateItem(ContactResponse.TextItem item)
            {
                this.QT.Parse(item);
            }

            // WMP (019's dated value) through the readable members.
            int XJP.NL { get { return ID; } }
            string LMP.IB { get { return Name; } set { Name = value; } }
            DateTime IContactDateItem.KO { get { return Value; } set { Value = value; } }

            /// <summary>
            /// The same shallow copy with a replaced QT as the other items.
            /// </summary>
            public virtual object Clone()
            {
                var cgi = (ContactDateItem)this.MemberwiseClone();
                cgi.QT = (DateItem)QT.Clone();
                return cgi;
            }

            public class DateItem : XDataItem
            {
                // The format of a contact date as the phone sends and takes it (DateTimeFormat, in
                // no file): the date alone, year-month-day, as Android's own contacts app keeps an
                // event's start date (its documentation leaves the text free; a guess).
                const string DateTimeFormat = "yyyy-MM-dd";

                public int ID;
                public string Name;
                public DateTime Value;
                public bool Primary;

                /// <summary>
                /// A random temporary id; Value starts at DateTime.MinValue.
                /// </summary>
                public DateItem()
                {
                    Random random = new Random(Guid.NewGuid().GetHashCode());
                    this.ID = random.Next();
                }

                /// <summary>
                /// Tries the exact year-month-day form first, then the invariant culture's general
                /// parser. AssumeUniversal makes either result the local equivalent of a UTC
                /// reading, and ToUniversalTime turns it back, so "1990-05-17" ends as 1990-05-17
                /// 00:00 UTC. Text that neither parser accepts leaves DateTime.MinValue before that
                /// last conversion.
                /// </summary>
                public void Parse(ContactResponse.TextItem item)
                {
                    this.ID = item.id;
                    this.Name = item.name;
                    // Any nonzero primary reads as true.
                    this.Primary = (item.primary != 0);

                    if (!DateTime.TryParseExact(item.value, DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out this.Value))
                    {
                        DateTime.TryParse(item.value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out this.Value);
                    }
                    this.Value = Value.ToUniversalTime();
                }

                /// <summary>
                /// Add marks the node and falls into Update. Both send the label, primary as 1 or
                /// 0, and the date as year-month-day text with the time of day dropped, so
                /// 1990-05-17 00:00 UTC goes out as "1990-05-17". Remove sends only the id and the
                /// mark.
                /// </summary>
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
