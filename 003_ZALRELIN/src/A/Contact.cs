/*
 * Models one phone contact as an editable item: its core fields live in a ContactNodeItem held in
 * QT, and its details sit in eleven change-tracking lists. A contact is built either empty or from
 * a ContactResponse.ContactNode read from the phone. An add, delete or update inside any list
 * moves an unchanged contact into an edited state through _items_CollectionChanged. To save,
 * CreateSyncHandler picks add, update or remove from WY and wraps a set IQPacket in an
 * ItemSyncHandler, which SaveEditAsync starts on android.Client. The reply handlers then swap the
 * temporary ids of new rows for the phone's ids and accept or reject the pending list edits.
 */
namespace A
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Xml;
    using System.ComponentModel;
    using System.Drawing;
    using A;
    using ZALRELIN;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android;
    using ZALRELIN.Device.Android.Protocols;
    using ZALRELIN.Device.Android.Protocols.Packets;
    // This contact model is another version's; its names are joined to what the hub's contact
    // service and the contracts hold: the phone = the contact service GP (YP and DX call this
    // class CS), its item base EditableItem<> = 010's XKQ<> (_item = QT, _original = QY, State =
    // WY, AcceptChanges/RejectChanges/SetUpdated = DH/KG/CG), XDataItem = NKQ, DataItemState =
    // RKQ, the IContact* contracts = 019's RRP and its lists, the sync handlers = JN/TN over the
    // hub's connection, the type table ContactTypes.TranslateType = GP's label table WX.JU.
    using AndroidPhone = A.GP;
    using XDataItem = A.NKQ;
    using DataItemState = A.RKQ;
    using IContact = A.RRP;
    using ISyncItem = A.WRN;
    using ISyncHandler = A.XJN;
    using PacketSyncHandler = A.JN;
    using ItemSyncHandler = A.TN;
    using PersistenceProvider = A.PMX;
    using NotifyCollectionChangedEventArgs = A.HKQ;
    using TextItemType = A.PRP;
    using IContactGroupItemCollection = A.JRP;
    using IContactTextNamelessItemCollection = A.HRP;
    using IContactTypedTextItemCollection = A.ZRP;
    using IContactAddressItemCollection = A.KRP;
    using IContactOrganizationItemCollection = A.YRP;
    using IContactNamelessItemCollection = A.GRP;
    using IContactDateItemCollection = A.ERP;

    partial class Contact : XKQ<Contact.ContactNodeItem>, IContact, IContactXmlItem, ISyncItem
    {
        /// <summary>
        /// The phone this contact belongs to. Its Client carries the sync packets. Its UT receives,
        /// through JU, the label and kind of each labelled detail, both when a contact is read and
        /// when one is written out.
        /// </summary>
        AndroidPhone android;

        /// <summary>
        /// One list per kind of detail. Each is created in the constructor, replaced by a copy in
        /// Clone and watched by _items_CollectionChanged. Only _groups is given the owning contact;
        /// every other list is built without one.
        /// </summary>
        ContactGroupItemCollection _groups;
        ContactTextNamelessItemCollection _emails;
        ContactTextNamelessItemCollection _numbers;
        ContactTextItemCollection _ims;
        ContactAddressItemCollection _addresses;
        ContactOrganizationItemCollection _organizations;
        ContactTextNamelessItemCollection _websites;
        ContactNamelessItemCollection _nicknames;
        ContactNamelessItemCollection _notes;
        ContactDateItemCollection _dates;
        ContactTextNamelessItemCollection _sips;

        /// <summary>
        /// Builds an empty contact: QT comes from the base item type and every list starts empty. A
        /// list replaced after this point has no handler until AttachCollectionEvents runs for it
        /// again, as Clone does.
        /// </summary>
        internal Contact(AndroidPhone android)
        {
            this.android = android;
            _groups = new ContactGroupItemCollection(this);
            _emails = new ContactTextNamelessItemCollection();
            _numbers = new ContactTextNamelessItemCollection();
            _ims = new ContactTextItemCollection();
            _dates = new ContactDateItemCollection();
            _addresses = new ContactAddressItemCollection();
            _organizations = new ContactOrganizationItemCollection();
            _nicknames = new ContactNamelessItemCollection();
            _notes = new ContactNamelessItemCollection();
            _websites = new ContactTextNamelessItemCollection();
            _sips = new ContactTextNamelessItemCollection();
            AttachCollectionEvents();
        }

        /// <summary>
        /// Loads a contact read from the phone. QT.Parse takes the scalar fields first, then each
        /// non-null child array fills its list; a null array leaves its list empty.
        /// </summary>
        internal Contact(AndroidPhone android, ContactResponse.ContactNode children)
            : this(android)
        {
            QT.Parse(android, children);

            if (children.groups != null)
            {
                foreach (var item in children.groups)
                {
                    _groups.Add(new ContactGroupItem(this, item));
                }
                // Each list accepts its changes right after it is filled, so the items read from
                // the phone become its accepted content rather than pending additions.
                _groups.AcceptChanges();
            }

            if (children.numbers != null)
            {
                foreach (var item in children.numbers)
                {
                    _numbers.Add(new ContactTextNamelessItem(item));

                    // Each number's label is passed with its kind to JU on android.UT. The same
                    // happens for emails, ims, addresses, organizations, dates and sips, while
                    // groups, websites, nicknames and notes skip this step.
                    android.UT.JU(item.name, TextItemType.Number);
                }
                _numbers.AcceptChanges();
            }
            if (children.emails != null)
            {
                foreach (var item in children.emails)
                {
                    _emails.Add(new ContactTextNamelessItem(item));

                    android.UT.JU(item.name, TextItemType.Email);
                }
                _emails.AcceptChanges();
            }
            if (children.ims != null)
            {
                foreach (var item in children.ims)
                {
                    _ims.Add(new ContactTextItem(item));

                    android.UT.JU(item.name, TextItemType.Im);
                }
                _ims.AcceptChanges();
            }

            if (children.addresses != null)
            {
                foreach (var item in children.addresses)
                {
                    _addresses.Add(new ContactAddressItem(item));

                    android.UT.JU(item.name, TextItemType.Address);
                }
                _addresses.AcceptChanges();
            }

            if (children.organizations != null)
            {
                foreach (var item in children.organizations)
                {
                    _organizations.Add(new ContactOrganizationItem(item));

                    android.UT.JU(item.name, TextItemType.Organization);
                }
                _organizations.AcceptChanges();
            }

            if (children.websites != null)
            {
                foreach (var item in children.websites)
                {
                    // children.websites holds nameless nodes, so the ContactTextNamelessItem
                    // constructor chosen here sets only ID and Value and leaves Name null.
                    _websites.Add(new ContactTextNamelessItem(item));
                }
                _websites.AcceptChanges();
            }
            if (children.nicknames != null)
            {
                foreach (var item in children.nicknames)
                {
                    _nicknames.Add(new ContactNamelessItem(item));
                }
                _nicknames.AcceptChanges();
            }
            if (children.notes != null)
            {
                foreach (var item in children.notes)
                {
                    _notes.Add(new ContactNamelessItem(item));
                }
                _notes.AcceptChanges();
            }

            if (children.dates != null)
            {
                foreach (var item in children.dates)
                {
                    // Dates arrive as text nodes; ContactDateItem turns the value text into a
                    // DateTime (see DateItem.Parse).
                    _dates.Add(new ContactDateItem(item));

                    android.UT.JU(item.name, TextItemType.Dates);
                }
                _dates.AcceptChanges();
            }
            if (children.sip != null)
            {
                foreach (var item in children.sip)
                {
                    _sips.Add(new ContactTextNamelessItem(item));

                    android.UT.JU(item.name, TextItemType.SipAddress);
                }
                _sips.AcceptChanges();
            }
        }

        /// <summary>
        /// Handler for every list's DataChanged. Only Insert, Delete and Update actions count, and
        /// CG is called only while WY is Unchanged. A contact already marked as added, updated or
        /// removed therefore keeps that state however many list edits follow.
        /// </summary>
        void _items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == MKQ.Insert ||
                e.Action == MKQ.Delete ||
                e.Action == MKQ.Update)
            {
                if (WY == DataItemState.Unchanged)
                {
                    CG();
                }
            }
        }

        /// <summary>
        /// Hooks _items_CollectionChanged to each detail list's change event (010's DataChanged,
        /// raised when an item is added, removed or its edit committed). Written from its callers,
        /// the constructor and Clone.
        /// </summary>
        void AttachCollectionEvents()
        {
            _groups.DataChanged += _items_CollectionChanged;
            _emails.DataChanged += _items_CollectionChanged;
            _numbers.DataChanged += _items_CollectionChanged;
            _ims.DataChanged += _items_CollectionChanged;
            _addresses.DataChanged += _items_CollectionChanged;
            _organizations.DataChanged += _items_CollectionChanged;
            _websites.DataChanged += _items_CollectionChanged;
            _nicknames.DataChanged += _items_CollectionChanged;
            _notes.DataChanged += _items_CollectionChanged;
            _dates.DataChanged += _items_CollectionChanged;
            _sips.DataChanged += _items_CollectionChanged;
        }

        /// <summary>
        /// Makes a detached copy. new Contact(android) builds fresh lists, and these are then
        /// replaced by copies of this contact's lists, each copy cloning the items through the
        /// UncheckList copy constructor. QT is replaced by the result of QT.Clone.
        /// </summary>
        public virtual object Clone()
        {
            var c = new Contact(android);
            c.QT = (ContactNodeItem)QT.Clone();
            c._groups = new ContactGroupItemCollection(this, _groups);
            c._emails = new ContactTextNamelessItemCollection(_emails);
            c._addresses = new ContactAddressItemCollection(_addresses);
            c._numbers = new ContactTextNamelessItemCollection(_numbers);
            c._ims = new ContactTextItemCollection(_ims);
            c._organizations = new ContactOrganizationItemCollection(_organizations);
            c._websites = new ContactTextNamelessItemCollection(_websites);
            c._nicknames = new ContactNamelessItemCollection(_nicknames);
            c._notes = new ContactNamelessItemCollection(_notes);
            c._dates = new ContactDateItemCollection(_dates);
            c._sips = new ContactTextNamelessItemCollection(_sips);
            // Needed a second time: the handlers hooked in the constructor belong to the lists
            // that were just thrown away, so without this call edits on the copy's lists would
            // never mark the copy.
            c.AttachCollectionEvents();
            return c;
        }

        /// <summary>
        /// Builds the handler for the pending change and, when one exists, starts it with PL on the
        /// phone's client. A null return means nothing was sent, either because WY holds no change
        /// or because the removal was settled locally in CreateSyncHandler.
        /// </summary>
        public ISyncHandler SaveEditAsync(SyncItemCompletedHandler callback, object userstate)
        {
            PacketSyncHandler handler = CreateSyncHandler(callback, userstate);
            if (handler != null)
            {
                handler.PL(android.Client);
            }
            return handler;
        }

        /// <summary>
        /// Chooses the request from WY. Add sends the contact and answers through
        /// SaveEditAsync_IQResponse, and Update sends it and answers through
        /// AddUpdateSyncHandler_IQResponse. Remove with a nonzero ID sends a remove query with no
        /// reply processor. Every other state yields null.
        /// </summary>
        public PacketSyncHandler CreateSyncHandler(SyncItemCompletedHandler completedCallback, object userstate)
        {
            switch (this.WY)
            {
                case DataItemState.Add:
                    {
                        return CreateSyncHandler(MediaAction.add, SaveEditAsync_IQResponse, completedCallback, userstate);
                    }
                case DataItemState.Remove:
                    {
                        if (this.ID != 0)
                        {
                            return CreateRemoveHandler(null, completedCallback, userstate);
                        }

                        // A removed contact whose ID is 0 is settled here without any packet. DH
                        // is called, and the callback, if one is given, gets Success with code 0,
                        // an empty message and SRN.Delete. The break then leads to the null
                        // return, so SaveEditAsync sends nothing.
                        this.DH();
                        if (completedCallback != null)
                        {
                            completedCallback(this, new SyncItemCompletedEventArgs(userstate, this, PRN.Success, 0, string.Empty, SRN.Delete));
                        }
                        break;
                    }
                case DataItemState.Update:
                    {
                        return CreateSyncHandler(MediaAction.update, AddUpdateSyncHandler_IQResponse, completedCallback, userstate);
                    }
            }
            return null;
        }

        PacketSyncHandler CreateRemoveHandler(IQResponseEventHandler processor, SyncItemCompletedHandler completedCallback, object userstate)
        {
            // The query carries ContactItem(). Because it is built under the Remove state, its top
            // node holds only the id (see ContactNodeItem.Node).
            IQPacket packet = new IQPacket(IQPacketType.set, new ContactQuery(MediaAction.remove, ContactItem()));
            return new ItemSyncHandler(this, packet, processor, completedCallback, userstate);
        }

        PacketSyncHandler CreateSyncHandler(MediaAction action, IQResponseEventHandler processor, SyncItemCompletedHandler completedCallback, object userstate)
        {
            // The query is given the contact itself rather than a node; Contact implements
            // IContactXmlItem, whose WriteXml is defined below.
            IQPacket packet = new IQPacket(IQPacketType.set, new ContactXmlQuery(action, this));
            return new ItemSyncHandler(this, packet, processor, completedCallback, userstate);
        }

        /// <summary>
        /// Reply to an add. On a response, only the first entry of response.items is read, because
        /// the loop breaks after it whatever it holds. Every list then accepts its changes and DH
        /// follows. Any other reply state rejects the list changes and calls KG.
        /// </summary>
        void SaveEditAsync_IQResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                ContactResponse response = e.GetResponse<ContactResponse>();
                if (response.items != null)
                {
                    foreach (var child in response.items)
                    {
                        // Both ids must be nonzero for anything to be copied. An entry with either
                        // id at 0 copies nothing but still lets the acceptance below run.
                        if (child.oldid != 0 && child.id != 0)
                        {
                            this.ID = child.id;
                            this.NameID = child.nameid;
                            this.AccountName = child.accountname;
                            this.AccountType = child.accounttype;

                            SetSubID((DataSubNode[])child.groups, this._groups);
                            SetSubID((DataSubNode[])child.numbers, this._numbers);
                            SetSubID((DataSubNode[])child.emails, this._emails);
                            SetSubID((DataSubNode[])child.ims, this._ims);
                            SetSubID((DataSubNode[])child.sip, this._sips);
                            SetSubID((DataSubNode[])child.organizations, this._organizations);
                            SetSubID((DataSubNode[])child.nicknames, this._nicknames);
                            SetSubID((DataSubNode[])child.websites, this._websites);
                            SetSubID((DataSubNode[])child.notes, this._notes);
                            SetSubID((DataSubNode[])child.addresses, this._addresses);
                            SetSubID((DataSubNode[])child.dates, this._dates);
                        }
                        break;
                    }
                }
                _groups.AcceptChanges();
                _emails.AcceptChanges();
                _numbers.AcceptChanges();
                _ims.AcceptChanges();
                _sips.AcceptChanges();
                _addresses.AcceptChanges();
                _organizations.AcceptChanges();
                _websites.AcceptChanges();
                _nicknames.AcceptChanges();
                _notes.AcceptChanges();
                _dates.AcceptChanges();
                DH();
            }
            else
            {
                // A non-response reply undoes the pending edits of all eleven lists before KG is
                // called on the contact itself.
                _groups.RejectChanges();
                _emails.RejectChanges();
                _numbers.RejectChanges();
                _ims.RejectChanges();
                _sips.RejectChanges();
                _addresses.RejectChanges();
                _organizations.RejectChanges();
                _websites.RejectChanges();
                _nicknames.RejectChanges();
                _notes.RejectChanges();
                _dates.RejectChanges();
                this.KG();
            }
        }

        /// <summary>
        /// Reply to an update. On a response, the list changes are accepted and DH is called even
        /// when no entry matches. Any other reply state changes nothing here: no list is accepted
        /// or rejected, and DH is not called.
        /// </summary>
        void AddUpdateSyncHandler_IQResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                ContactResponse response = e.GetResponse<ContactResponse>();
                if (response.items != null)
                {
                    foreach (var child in response.items)
                    {
                        // Matching is by this.ID, so the update reply must echo the contact's
                        // current id for the icon and the detail ids to be taken over.
                        if (child.id == this.ID)
                        {
                            if (!string.IsNullOrEmpty(child.icon))
                            {
                                // The phone's literal placeholder path is swapped for
                                // Phone.DefaultIcon before it is stored. A null or empty icon
                                // leaves QT.Icon as it was.
                                if (child.icon.Equals("console:contact/portrait"))
                                {
                                    child.icon = Phone.DefaultIcon;
                                }
                                this.QT.Icon = child.icon;
                            }

                            SetSubID((DataSubNode[])child.groups, this._groups);
                            SetSubID((DataSubNode[])child.numbers, this._numbers);
                            SetSubID((DataSubNode[])child.emails, this._emails);
                            SetSubID((DataSubNode[])child.ims, this._ims);
                            SetSubID((DataSubNode[])child.sip, this._sips);
                            SetSubID((DataSubNode[])child.organizations, this._organizations);
                            SetSubID((DataSubNode[])child.nicknames, this._nicknames);
                            SetSubID((DataSubNode[])child.websites, this._websites);
                            SetSubID((DataSubNode[])child.notes, this._notes);
                            SetSubID((DataSubNode[])child.addresses, this._addresses);
                            SetSubID((DataSubNode[])child.dates, this._dates);

                            break;
                        }
                    }
                }
                _groups.AcceptChanges();
                _emails.AcceptChanges();
                _numbers.AcceptChanges();
                _ims.AcceptChanges();
                _sips.AcceptChanges();
                _addresses.AcceptChanges();
                _organizations.AcceptChanges();
                _websites.AcceptChanges();
                _nicknames.AcceptChanges();
                _notes.AcceptChanges();
                _dates.AcceptChanges();
                DH();
            }
        }

        /// <summary>
        /// Swaps temporary ids for the phone's. Each reply node with a nonzero oldid renames the
        /// list item whose current ID equals oldid. For example, a number added locally with the
        /// random id 1500000 and answered with oldid 1500000 and id 87 ends with ID 87. A null
        /// array, or nodes with oldid 0, change nothing.
        /// </summary>
        void SetSubID(DataSubNode[] children, ISubCollection subCollection)
        {
            if (children != null)
            {
                foreach (var child in children)
                {
                    if (child.oldid != 0)
                    {
                        subCollection.SetID(child.oldid, child.id);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the contact under elem through a PersistenceProvider, choosing the form from WY.
        /// </summary>
        public void WriteXml(XmlElement elem)
        {
            PersistenceProvider provider = new PersistenceProvider();
            if (this.WY == DataItemState.Update)
            {
                // An update builds two nodes, one from QY and one from QT. Both take their detail
                // arrays from the same current lists, so only their top-level fields can differ.
                // The pair goes to SerializeAsChild together with the node type.
                var changes = ContactItem(this.QY);
                var current = ContactItem(this.QT);

                // Equal icondata strings, two nulls included since == on strings compares values,
                // mean the picture did not change; the QY node's icon is then set to
                // Phone.DefaultIcon.
                if (current.icondata == changes.icondata)
                {
                    changes.icon = Phone.DefaultIcon;
                }

                provider.SerializeAsChild(elem, typeof(ContactResponse.ContactNode), current, changes);
            }
            else if (this.WY == DataItemState.Remove)
            {
                // Remove, like every other state below, serializes one node from QT; under Remove
                // its top node holds only the id.
                var changes = ContactItem(this.QT);
                XmlElement group = provider.SerializeAsChild(elem, changes);
            }
            else
            {
                XmlElement group = provider.SerializeAsChild(elem, ContactItem());
            }
        }

        /// <summary>
        /// Shorthand for ContactItem(QT), the current values.
        /// </summary>
        public ContactResponse.ContactNode ContactItem()
        {
            return ContactItem(this.QT);
        }

        /// <summary>
        /// Builds the wire node. The top fields come from item.Node under this contact's WY. Each
        /// list then adds the items GetSubChanges returns for that state, and each item is written
        /// by its own state, subitem.WY. A list that yields no items leaves its array null rather
        /// than empty.
        /// </summary>
        public ContactResponse.ContactNode ContactItem(ContactNodeItem item)
        {
            DataItemState dstate = this.WY;

            var node = item.Node(dstate);

            if (_groups != null)
            {
                var groupsList = new List<ContactResponse.GroupItem>();
                foreach (var subitem in _groups.GetSubChanges(dstate))
                {
                    groupsList.Add(subitem.QT.Node(subitem.WY));
                }
                if (groupsList.Count > 0) node.groups = groupsList.ToArray();
            }
            if (_numbers != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _numbers.GetSubChanges(dstate))
                {
                    // As in the loading constructor, each labelled detail goes to JU on android.UT
                    // with its kind, here as the whole item rather than its label.
                    android.UT.JU(subitem, TextItemType.Number);
                    textList.Add(subitem.QT.Node(subitem.WY));
                }
                if (textList.Count > 0) node.numbers = textList.ToArray();
            }
            if (_emails != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _emails.GetSubChanges(dstate))
                {
                    android.UT.JU(subitem, TextItemType.Email);
                    textList.Add(subitem.QT.Node(subitem.WY));
                }
                if (textList.Count > 0) node.emails = textList.ToArray();
            }
            if (_ims != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _ims.GetSubChanges(dstate))
                {
                    android.UT.JU(subitem, TextItemType.Im);
                    textList.Add(subitem.QT.Node(subitem.WY));
                }
                if (textList.Count > 0) node.ims = textList.ToArray();
            }
            if (_addresses != null)
            {
                var textList = new List<ContactResponse.AddressItem>();
                foreach (var subitem in _addresses.GetSubChanges(dstate))
                {
                    android.UT.JU(subitem, TextItemType.Address);
                    textList.Add(subitem.QT.Node(subitem.WY));
                }
                if (textList.Count > 0) node.addresses = textList.ToArray();
            }
            if (_organizations != null)
            {
                var textList = new List<ContactResponse.OrganizationItem>();
                foreach (var subitem in _organizations.GetSubChanges(dstate))
                {
                    android.UT.JU(subitem, TextItemType.Organization);
                    textList.Add(subitem.QT.Node(subitem.WY));
                }
                if (textList.Count > 0) node.organizations = textList.ToArray();
            }
            if (_websites != null)
            {
                var textList = new List<ContactResponse.NamelessItem>();
                foreach (var subitem in _websites.GetSubChanges(dstate))
                {
                    // Websites go out through NamelessNode, which sends the value alone and drops
                    // any label.
                    textList.Add(subitem.QT.NamelessNode(subitem.WY));
                }
                if (textList.Count > 0) node.websites = textList.ToArray();
            }
            if (_nicknames != null)
            {
                var textList = new List<ContactResponse.NamelessItem>();
                foreach (var subitem in _nicknames.GetSubChanges(dstate))
                {
                    textList.Add(subitem.QT.Node(subitem.WY));
                }
                if (textList.Count > 0) node.nicknames = textList.ToArray();
            }
            if (_notes != null)
            {
                var textList = new List<ContactResponse.NamelessItem>();
                foreach (var subitem in _notes.GetSubChanges(dstate))
                {
                    textList.Add(subitem.QT.Node(subitem.WY));
                }
                if (textList.Count > 0) node.notes = textList.ToArray();
            }
            if (_dates != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _dates.GetSubChanges(dstate))
                {
                    android.UT.JU(subitem, TextItemType.Dates);
                    textList.Add(subitem.QT.Node(subitem.WY));
                }
                if (textList.Count > 0) node.dates = textList.ToArray();
            }
            if (_sips != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _sips.GetSubChanges(dstate))
                {
                    android.UT.JU(subitem, TextItemType.SipAddress);
                    textList.Add(subitem.QT.Node(subitem.WY));
                }
                if (textList.Count > 0) node.sip = textList.ToArray();
            }

            return node;
        }

        /// <summary>
        /// The phone given at construction; ContactGroupItem.Name goes through it to find a group's
        /// name.
        /// </summary>
        public AndroidPhone Android
        {
            get { return android; }
        }

        /// <summary>
        /// A new contact starts with the random value drawn by ContactNodeItem's constructor, which
        /// the add reply overwrites. An ID of 0 makes CreateSyncHandler settle a removal without
        /// sending it.
        /// </summary>
        public int ID
        {
            get { return QT.ID; }
            set { QT.ID = value; }
        }

        public string AccountName
        {
            get { return QT.AccountName; }
            set { QT.AccountName = value; }
        }

        public string AccountType
        {
            get { return QT.AccountType; }
            set { QT.AccountType = value; }
        }

        public int NameID
        {
            get { return QT.NameID; }
            set { QT.NameID = value; }
        }

        public string GivenName
        {
            get { return QT.StructName.GivenName; }
            set { QT.StructName.GivenName = value; }
        }

        public string MiddleName
        {
            get { return QT.StructName.MiddleName; }
            set { QT.StructName.MiddleName = value; }
        }

        public string FamilyName
        {
            get { return QT.StructName.FamilyName; }
            set { QT.StructName.FamilyName = value; }
        }

        /// <summary>
        /// ContactNodeItem.Parse and Node never touch StructName.FullName, so this value is neither
        /// loaded from nor sent to the phone. The same holds for Group, LastUpdatedTime and
        /// LastContactedTime.
        /// </summary>
        public string FullName
        {
            get { return QT.StructName.FullName; }
            set { QT.StructName.FullName = value; }
        }

        public string Group
        {
            get { return QT.Group; }
            set { QT.Group = value; }
        }

        public string Icon
        {
            get { return QT.Icon; }
            set { QT.Icon = value; }
        }

        public byte[] IconData
        {
            get { return QT.IconData; }
            set { QT.IconData = value; }
        }

        public string Ringtone
        {
            get { return QT.Ringtone; }
            set { QT.Ringtone = value; }
        }

        public DateTime LastUpdatedTime
        {
            get { return QT.LastUpdatedTime; }
            set { QT.LastUpdatedTime = value; }
        }

        public DateTime LastContactedTime
        {
            get { return QT.LastContactedTime; }
            set { QT.LastContactedTime = value; }
        }

        public string Prefix
        {
            get { return QT.StructName.Prefix; }
            set { QT.StructName.Prefix = value; }
        }

        public string Suffix
        {
            get { return QT.StructName.Suffix; }
            set { QT.StructName.Suffix = value; }
        }

        public string PhoneticGivenName
        {
            get { return QT.PhoneticGivenName; }
            set { QT.PhoneticGivenName = value; }
        }

        public string PhoneticFamilyName
        {
            get { return QT.PhoneticFamilyName; }
            set { QT.PhoneticFamilyName = value; }
        }

        public string PhoneticMiddleName
        {
            get { return QT.PhoneticMiddleName; }
            set { QT.PhoneticMiddleName = value; }
        }

        /// <summary>
        /// Sent as 1 or 0; read back as true for any nonzero value.
        /// </summary>
        public bool Stared
        {
            get { return QT.Stared; }
            set { QT.Stared = value; }
        }

        /// <summary>
        /// The list getters hand out the live lists. Edits made through them raise DataChanged and
        /// mark the contact through _items_CollectionChanged.
        /// </summary>
        public IContactGroupItemCollection Groups
        {
            get { return _groups; }
        }

        public IContactTextNamelessItemCollection Emails
        {
            get { return _emails; }
        }

        public IContactTextNamelessItemCollection Numbers
        {
            get { return _numbers; }
        }

        public IContactTypedTextItemCollection Ims
        {
            get { return _ims; }
        }

        public IContactAddressItemCollection Addresses
        {
            get { return _addresses; }
        }

        public IContactOrganizationItemCollection Organizations
        {
            get { return _organizations; }
        }

        public IContactTextNamelessItemCollection Websites
        {
            get { return _websites; }
        }

        public IContactNamelessItemCollection Nicknames
        {
            get { return _nicknames; }
        }

        public IContactNamelessItemCollection Notes
        {
            get { return _notes; }
        }

        public IContactDateItemCollection Dates
        {
            get { return _dates; }
        }

        public IContactTextNamelessItemCollection Sips
        {
            get { return _sips; }
        }

        #region RRP (019's contact contract) answered through the readable members

        // RRP's members are this contact's in the order it declares them (given, middle, family and
        // full name, group, icon data and icon, ringtone, the two times, prefix, suffix, the phonetic
        // names, the star); 005's and 028's contacts put the same kinds of value at the same places
        // except GV (their formal name) and FV/BW (their creation and change times), so GV = Group
        // and FV/BW = LastUpdatedTime/LastContactedTime go by place (a guess). Its lists are the
        // detail lists in the others' order, OO the numbers (the hub's message and call-log
        // services look a number up there).
        int XJP.NL { get { return ID; } }
        string QRP.MV { get { return AccountName; } set { AccountName = value; } }
        string QRP.JV { get { return AccountType; } set { AccountType = value; } }
        string IContact.AV { get { return GivenName; } set { GivenName = value; } }
        string IContact.TV { get { return MiddleName; } set { MiddleName = value; } }
        string IContact.HV { get { return FamilyName; } set { FamilyName = value; } }
        string IContact.ZV { get { return FullName; } set { FullName = value; } }
        string IContact.GV { get { return Group; } set { Group = value; } }
        byte[] IContact.EV { get { return IconData; } set { IconData = value; } }
        string IContact.YV { get { return Icon; } set { Icon = value; } }
        string IContact.KV { get { return Ringtone; } set { Ringtone = value; } }
        DateTime IContact.FV { get { return LastUpdatedTime; } set { LastUpdatedTime = value; } }
        DateTime IContact.BW { get { return LastContactedTime; } set { LastContactedTime = value; } }
        string IContact.CV { get { return Prefix; } set { Prefix = value; } }
        string IContact.UV { get { return Suffix; } set { Suffix = value; } }
        string IContact.DO { get { return PhoneticGivenName; } set { PhoneticGivenName = value; } }
        string IContact.LO { get { return PhoneticFamilyName; } set { PhoneticFamilyName = value; } }
        string IContact.WO { get { return PhoneticMiddleName; } set { PhoneticMiddleName = value; } }
        bool IContact.QO { get { return Stared; } set { Stared = value; } }
        JRP IContact.BO { get { return Groups; } }
        HRP IContact.OO { get { return Numbers; } }
        HRP IContact.VO { get { return Emails; } }
        ZRP IContact.PO { get { return Ims; } }
        KRP IContact.SO { get { return Addresses; } }
        YRP IContact.XO { get { return Organizations; } }
        HRP IContact.NO { get { return Websites; } }
        GRP IContact.IO { get { return Nicknames; } }
        GRP IContact.RO { get { return Notes; } }
        ERP IContact.MO { get { return Dates; } }
        HRP IContact.JO { get { return Sips; } }

        // WRN (ISyncItem): the contact's own sync.
        XJN ISyncItem.LL(SyncItemCompletedHandler completed, object state)
        {
            // Passes straight through, so a null handler comes back whenever SaveEditAsync sends
            // nothing.
            return SaveEditAsync(completed, state);
        }

        #endregion
    }

    partial class Contact
    {
        /// <summary>
        /// The contact's scalar fields as a plain data item. Parse fills it from a phone node and
        /// Node writes it back, field by field.
        /// </summary>
        internal class ContactNodeItem : XDataItem
        {
            public int ID;
            public string SourceID;
            public int NameID;
            public int ContactID;
            public string AccountName;
            public string AccountType;
            public int Version;
            public StructuredName StructName;
            public string DisplayName;
            public string PhoneticGivenName;
            public string PhoneticMiddleName;
            public string PhoneticFamilyName;
            public bool Dirty;
            public string Group;
            public string Icon;
            public byte[] IconData;
            public string Ringtone;
            public System.DateTime LastUpdatedTime;
            public System.DateTime LastContactedTime;

            public bool Stared;

            /// <summary>
            /// A fresh node draws a random id from a generator seeded with a new Guid's hash, so
            /// nodes made in quick succession do not share a seed. Random.Next gives a value from 0
            /// to int.MaxValue - 1, and it stands as the contact's id until the add reply replaces
            /// it.
            /// </summary>
            public ContactNodeItem()
            {
                Random random = new Random(Guid.NewGuid().GetHashCode());
                this.ID = random.Next();
            }

            internal void Parse(AndroidPhone android, ContactResponse.ContactNode node)
            {
                this.ID = node.id;
                this.SourceID = node.sourceid;
                this.NameID = node.nameid;
                this.ContactID = node.contactid;
                this.AccountName = node.accountname;
                this.AccountType = node.accounttype;
                this.Version = node.version;
                // node.name lands in both StructName.DisplayName and DisplayName.
                this.StructName.DisplayName = node.name;
                this.StructName.GivenName = node.givenname;
                this.StructName.MiddleName = node.middlename;
                this.StructName.FamilyName = node.familyname;
                this.DisplayName = node.name;
                this.StructName.Prefix = node.prefix;
                this.StructName.Suffix = node.suffix;
                this.PhoneticGivenName = node.phoneticgiven;
                this.PhoneticMiddleName = node.phoneticmiddle;
                this.PhoneticFamilyName = node.phoneticfamily;
                this.Ringtone = node.ringtone;
                this.Icon = node.icon;
                // Icon data arrives as Base64 text. Text that fails to decode is only traced,
                // leaving IconData at its earlier value, which is null for a fresh node.
                if (node.icondata != null)
                {
                    try
                    {
                        this.IconData = Convert.FromBase64String(node.icondata);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                    }
                }
                // The phone's int flags become booleans: any nonzero value is true.
                this.Dirty = (node.dirty != 0);
                this.Stared = (node.stared != 0);
            }

            /// <summary>
            /// Returns base.Clone cast to this type; no field is handled here.
            /// </summary>
            public override object Clone()
            {
                var copy = (ContactNodeItem)base.Clone();
                return copy;
            }

            /// <summary>
            /// Builds the node for a state. Only Add and Update carry the fields; every other
            /// state, Remove included, gets the id alone. For example, a contact in the Remove
            /// state with ID 73 yields a node whose other fields stay at their defaults.
            /// </summary>
            public ContactResponse.ContactNode Node(DataItemState dstate)
            {
                var node = new ContactResponse.ContactNode();
                node.id = this.ID;
                if (dstate != DataItemState.Add && dstate != DataItemState.Update) return node;

                node.sourceid = this.SourceID;
                node.nameid = this.NameID;
                node.contactid = this.ContactID;
                node.accountname = this.AccountName;
                node.accounttype = this.AccountType;
                node.version = this.Version;
                node.name = this.StructName.DisplayName;
                node.givenname = this.StructName.GivenName;
                node.middlename = this.StructName.MiddleName;
                node.familyname = this.StructName.FamilyName;
                // This overwrites the name written from StructName.DisplayName just above, so
                // DisplayName is what is sent.
                node.name = this.DisplayName;
                node.prefix = this.StructName.Prefix;
                node.suffix = this.StructName.Suffix;
                node.phoneticgiven = this.PhoneticGivenName;
                node.phoneticmiddle = this.PhoneticMiddleName;
                node.phoneticfamily = this.PhoneticFamilyName;
                node.ringtone = this.Ringtone;
                node.icon = this.Icon;
                // ToBase64String reverses the decoding in Parse; a null IconData leaves icondata
                // null.
                if (this.IconData != null)
                {
                    try
                    {
                        node.icondata = Convert.ToBase64String(this.IconData);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                    }
                }
                // Flags go back as 1 or 0, the form Parse reads.
                node.dirty = this.Dirty ? 1 : 0;
                node.stared = this.Stared ? 1 : 0;

                return node;
            }
        }
    }
    partial class Contact
    {
        /// <summary>
        /// Implemented by each detail list, so that SetSubID can swap an item's temporary id for
        /// the phone's without knowing the list's item type.
        /// </summary>
        internal interface ISubCollection
        {
            void SetID(int oldid, int id);
        }
    }
}
