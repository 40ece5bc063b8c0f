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

    partial class Contact : EditableItem<Contact.ContactNodeItem>, IContact, IContactXmlItem, ISyncItem
    {
        AndroidPhone android;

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
        /// Creates an empty contact whose collections all exist, so later code can use them without
        /// null checks; the contact's own ID comes from the new ContactNodeItem.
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
        /// Builds a contact from a phone response. Each detail list is filled and then
        /// AcceptChanges is called, so loaded items count as unchanged and are not sent back as
        /// additions.
        /// </summary>
        internal Contact(AndroidPhone android, ContactResponse.ContactNode children)
            : this(android)
        {
            _item.Parse(android, children);

            // A missing list in the response leaves that collection empty. Its AcceptChanges call
            // is skipped, which does nothing harmful because nothing was added.
            if (children.groups != null)
            {
                foreach (var item in children.groups)
                {
                    _groups.Add(new ContactGroupItem(this, item));
                }
                _groups.AcceptChanges();
            }

            if (children.numbers != null)
            {
                foreach (var item in children.numbers)
                {
                    _numbers.Add(new ContactTextNamelessItem(item));

                    // The result is not kept. The call is made only for the effect TranslateType
                    // has on the phone's type table for this label.
                    android.ContactTypes.TranslateType(item.name, TextItemType.Phone);
                }
                _numbers.AcceptChanges();
            }
            if (children.emails != null)
            {
                foreach (var item in children.emails)
                {
                    _emails.Add(new ContactTextNamelessItem(item));

                    android.ContactTypes.TranslateType(item.name, TextItemType.Email);
                }
                _emails.AcceptChanges();
            }
            if (children.ims != null)
            {
                foreach (var item in children.ims)
                {
                    _ims.Add(new ContactTextItem(item));

                    android.ContactTypes.TranslateType(item.name, TextItemType.Im);
                }
                _ims.AcceptChanges();
            }

            if (children.addresses != null)
            {
                foreach (var item in children.addresses)
                {
                    _addresses.Add(new ContactAddressItem(item));

                    android.ContactTypes.TranslateType(item.name, TextItemType.Address);
                }
                _addresses.AcceptChanges();
            }

            if (children.organizations != null)
            {
                foreach (var item in children.organizations)
                {
                    _organizations.Add(new ContactOrganizationItem(item));

                    android.ContactTypes.TranslateType(item.name, TextItemType.Organization);
                }
                _organizations.AcceptChanges();
            }

            // Websites, nicknames and notes have no type label, so no TranslateType call is made
            // for them.
            if (children.websites != null)
            {
                foreach (var item in children.websites)
                {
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
                    _dates.Add(new ContactDateItem(item));

                    android.ContactTypes.TranslateType(item.name, TextItemType.Date);
                }
                _dates.AcceptChanges();
            }
            if (children.sip != null)
            {
                foreach (var item in children.sip)
                {
                    _sips.Add(new ContactTextNamelessItem(item));

                    android.ContactTypes.TranslateType(item.name, TextItemType.Sip);
                }
                _sips.AcceptChanges();
            }
        }

        /// <summary>
        /// Any add, remove or replace in a detail collection marks an unchanged contact as updated.
        /// A contact already in Add or Remove state keeps that state, so a new contact is not
        /// turned into an update.
        /// </summary>
        void _items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add ||
                e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Replace)
            {
                if (State == DataItemState.Unchanged)
                {
                    SetUpdated();
                }
            }
        }

        /// <summary>
        /// Deep-copies the contact's fields and every detail collection so edits to the copy leave
        /// this contact's items alone.
        /// </summary>
        public virtual object Clone()
        {
            var c = new Contact(android);
            c._item = (ContactNodeItem)_item.Clone();
            // The copied group collection is tied to this contact, not to the clone, so group name
            // lookups go through this contact's phone.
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
            // The call runs on this instance, so events are hooked to this contact's collections,
            // not to the copy's.
            AttachCollectionEvents();
            return c;
        }

        /// <summary>
        /// Starts a sync on the connection's task scheduler. Returns null when there is nothing to
        /// send, which also covers a removed contact that never reached the phone.
        /// </summary>
        public ISyncHandler SaveEditAsync(SyncItemCompletedHandler callback, object userstate)
        {
            PacketSyncHandler handler = CreateSyncHandler(callback, userstate);
            if (handler != null)
            {
                handler.SyncTask(android.Connection.TaskScheduler);
            }
            return handler;
        }

        /// <summary>
        /// Maps the edit state to a packet: Add sends the whole contact, Update sends the changes,
        /// Remove sends only the ID. Unchanged returns null.
        /// </summary>
        public PacketSyncHandler CreateSyncHandler(SyncItemCompletedHandler completedCallback, object userstate)
        {
            switch (this.State)
            {
                case DataItemState.Add:
                    {
                        return CreateSyncHandler(MediaAction.add, SaveEditAsync_IQResponse, completedCallback, userstate);
                    }
                case DataItemState.Remove:
                    {
                        // An ID of 0 means the phone never held this contact. Nothing is sent; the
                        // removal is accepted locally and the callback reports success at once.
                        if (this.ID != 0)
                        {
                            return CreateRemoveHandler(null, completedCallback, userstate);
                        }

                        this.AcceptChanges();
                        if (completedCallback != null)
                        {
                            completedCallback(this, new SyncItemCompletedEventArgs(userstate, this, SyncItemState.Completed, 0, string.Empty, SyncItemAction.Remove));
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
            // A remove packet carries only the node for the contact's current state, which Node
            // cuts down to the ID.
            IQPacket packet = new IQPacket(IQPacketType.set, new ContactQuery(MediaAction.remove, ContactItem()));
            return new ItemSyncHandler(this, packet, processor, completedCallback, userstate);
        }

        PacketSyncHandler CreateSyncHandler(MediaAction action, IQResponseEventHandler processor, SyncItemCompletedHandler completedCallback, object userstate)
        {
            IQPacket packet = new IQPacket(IQPacketType.set, new ContactXmlQuery(action, this));
            return new ItemSyncHandler(this, packet, processor, completedCallback, userstate);
        }

        /// <summary>
        /// Handles the phone's reply to an add. On success the local IDs are replaced by the IDs
        /// the phone assigned, and all changes are accepted. On any other state every collection
        /// and the contact go back to their last accepted values.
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
                        // Only the first reply entry is looked at, because of the break below. Its
                        // IDs are used only when both oldid and id are non-zero.
                        if (child.oldid != 0 && child.id != 0)
                        {
                            this.ID = child.id;
                            this.NameID = child.nameid;
                            this.AccountName = child.accountname;
                            this.AccountType = child.accounttype;

                            // Sub-items are matched by their old local ID. This must run before
                            // AcceptChanges, while the sub-items still hold their temporary IDs.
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
                AcceptChanges();
            }
            else
            {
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
                this.RejectChanges();
            }
        }

        /// <summary>
        /// Handles the reply to an update. Only the entry whose id equals this contact's ID is
        /// applied. A failed reply leaves every change pending.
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
                        if (child.id == this.ID)
                        {
                            if (!string.IsNullOrEmpty(child.icon))
                            {
                                // This icon value from the phone is shown locally as the default
                                // icon.
                                if (child.icon.Equals("console:contact/portrait"))
                                {
                                    child.icon = Phone.DefaultIcon;
                                }
                                this._item.Icon = child.icon;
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
                            // Dates get no new IDs here, unlike in the add handler, yet their
                            // changes are still accepted below.
                            SetSubID((DataSubNode[])child.addresses, this._addresses);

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
                AcceptChanges();
            }
        }

        /// <summary>
        /// Gives each sub-item the ID the phone assigned. Entries with oldid 0 are skipped because
        /// they name no local item.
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
        /// Writes the contact as XML. For an update the original and current values are written as
        /// a pair; a removal writes only the removal node.
        /// </summary>
        public void WriteXml(XmlElement elem)
        {
            PersistenceProvider provider = new PersistenceProvider();
            if (this.State == DataItemState.Update)
            {
                var changes = ContactItem(this._original);
                var current = ContactItem(this._item);

                // When the icon data is the same before and after, the original icon name is set
                // to the default icon.
                if (current.icondata == changes.icondata)
                {
                    changes.icon = Phone.DefaultIcon;
                }

                provider.WriteNode(elem, typeof(ContactResponse.ContactNode), current, changes);
            }
            else if (this.State == DataItemState.Remove)
            {
                var changes = ContactItem(this._item);
                XmlElement group = provider.WriteNode(elem, changes);
            }
            else
            {
                XmlElement group = provider.WriteNode(elem, ContactItem());
            }
        }

        public ContactResponse.ContactNode ContactItem()
        {
            return ContactItem(this._item);
        }

        /// <summary>
        /// Builds the packet node for the given name data together with the detail changes that
        /// match this contact's state. A list with no entries stays null so it is left out of the
        /// packet.
        /// </summary>
        public ContactResponse.ContactNode ContactItem(ContactNodeItem item)
        {
            DataItemState dstate = this.State;

            var node = item.Node(dstate);

            if (_groups != null)
            {
                var groupsList = new List<ContactResponse.GroupItem>();
                foreach (var subitem in _groups.GetSubChanges(dstate))
                {
                    groupsList.Add(subitem._item.Node(subitem.State));
                }
                if (groupsList.Count > 0) node.groups = groupsList.ToArray();
            }
            if (_numbers != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _numbers.GetSubChanges(dstate))
                {
                    // This sets the outgoing type label before Node copies it, so the label must
                    // be translated first.
                    android.ContactTypes.TranslateType(subitem, TextItemType.Phone);
                    textList.Add(subitem._item.Node(subitem.State));
                }
                if (textList.Count > 0) node.numbers = textList.ToArray();
            }
            if (_emails != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _emails.GetSubChanges(dstate))
                {
                    android.ContactTypes.TranslateType(subitem, TextItemType.Email);
                    textList.Add(subitem._item.Node(subitem.State));
                }
                if (textList.Count > 0) node.emails = textList.ToArray();
            }
            if (_ims != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _ims.GetSubChanges(dstate))
                {
                    android.ContactTypes.TranslateType(subitem, TextItemType.Im);
                    textList.Add(subitem._item.Node(subitem.State));
                }
                if (textList.Count > 0) node.ims = textList.ToArray();
            }
            if (_addresses != null)
            {
                var textList = new List<ContactResponse.AddressItem>();
                foreach (var subitem in _addresses.GetSubChanges(dstate))
                {
                    android.ContactTypes.TranslateType(subitem, TextItemType.Address);
                    textList.Add(subitem._item.Node(subitem.State));
                }
                if (textList.Count > 0) node.addresses = textList.ToArray();
            }
            if (_organizations != null)
            {
                var textList = new List<ContactResponse.OrganizationItem>();
                foreach (var subitem in _organizations.GetSubChanges(dstate))
                {
                    android.ContactTypes.TranslateType(subitem, TextItemType.Organization);
                    textList.Add(subitem._item.Node(subitem.State));
                }
                if (textList.Count > 0) node.organizations = textList.ToArray();
            }
            if (_websites != null)
            {
                var textList = new List<ContactResponse.NamelessItem>();
                foreach (var subitem in _websites.GetSubChanges(dstate))
                {
                    // Websites are sent without a name, as bare values.
                    textList.Add(subitem._item.NamelessNode(subitem.State));
                }
                if (textList.Count > 0) node.websites = textList.ToArray();
            }
            if (_nicknames != null)
            {
                var textList = new List<ContactResponse.NamelessItem>();
                foreach (var subitem in _nicknames.GetSubChanges(dstate))
                {
                    textList.Add(subitem._item.Node(subitem.State));
                }
                if (textList.Count > 0) node.nicknames = textList.ToArray();
            }
            if (_notes != null)
            {
                var textList = new List<ContactResponse.NamelessItem>();
                foreach (var subitem in _notes.GetSubChanges(dstate))
                {
                    textList.Add(subitem._item.Node(subitem.State));
                }
                if (textList.Count > 0) node.notes = textList.ToArray();
            }
            if (_dates != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _dates.GetSubChanges(dstate))
                {
                    android.ContactTypes.TranslateType(subitem, TextItemType.Date);
                    textList.Add(subitem._item.Node(subitem.State));
                }
                if (textList.Count > 0) node.dates = textList.ToArray();
            }
            if (_sips != null)
            {
                var textList = new List<ContactResponse.TextItem>();
                foreach (var subitem in _sips.GetSubChanges(dstate))
                {
                    android.ContactTypes.TranslateType(subitem, TextItemType.Sip);
                    textList.Add(subitem._item.Node(subitem.State));
                }
                if (textList.Count > 0) node.sip = textList.ToArray();
            }

            return node;
        }

        public AndroidPhone Android
        {
            get { return android; }
        }

        public int ID
        {
            get { return _item.ID; }
            set { _item.ID = value; }
        }

        public string AccountName
        {
            get { return _item.AccountName; }
            set { _item.AccountName = value; }
        }

        public string AccountType
        {
            get { return _item.AccountType; }
            set { _item.AccountType = value; }
        }

        public int NameID
        {
            get { return _item.NameID; }
            set { _item.NameID = value; }
        }

        public string GivenName
        {
            get { return _item.StructName.GivenName; }
            set { _item.StructName.GivenName = value; }
        }

        public string MiddleName
        {
            get { return _item.StructName.MiddleName; }
            set { _item.StructName.MiddleName = value; }
        }

        public string FamilyName
        {
            get { return _item.StructName.FamilyName; }
            set { _item.StructName.FamilyName = value; }
        }

        public string FullName
        {
            get { return _item.StructName.FullName; }
            set { _item.StructName.FullName = value; }
        }

        public string Group
        {
            get { return _item.Group; }
            set { _item.Group = value; }
        }

        public string Icon
        {
            get { return _item.Icon; }
            set { _item.Icon = value; }
        }

        public byte[] IconData
        {
            get { return _item.IconData; }
            set { _item.IconData = value; }
        }

        public string Ringtone
        {
            get { return _item.Ringtone; }
            set { _item.Ringtone = value; }
        }

        public DateTime LastUpdatedTime
        {
            get { return _item.LastUpdatedTime; }
            set { _item.LastUpdatedTime = value; }
        }

        public DateTime LastContactedTime
        {
            get { return _item.LastContactedTime; }
            set { _item.LastContactedTime = value; }
        }

        public string Prefix
        {
            get { return _item.StructName.Prefix; }
            set { _item.StructName.Prefix = value; }
        }

        public string Suffix
        {
            get { return _item.StructName.Suffix; }
            set { _item.StructName.Suffix = value; }
        }

        public string PhoneticGivenName
        {
            get { return _item.PhoneticGivenName; }
            set { _item.PhoneticGivenName = value; }
        }

        public string PhoneticFamilyName
        {
            get { return _item.PhoneticFamilyName; }
            set { _item.PhoneticFamilyName = value; }
        }

        public string PhoneticMiddleName
        {
            get { return _item.PhoneticMiddleName; }
            set { _item.PhoneticMiddleName = value; }
        }

        public bool Stared
        {
            get { return _item.Stared; }
            set { _item.Stared = value; }
        }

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
    }

    partial class Contact
    {
        /// <summary>
        /// The contact's own fields as they are sent and received. Every new instance gets a random
        /// non-negative ID until the phone assigns the real one.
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

            public ContactNodeItem()
            {
                // The Random is seeded from a new GUID, so instances made close together still get
                // different IDs. IDs can still repeat, since nothing checks for it.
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
                // The display name goes into both StructName.DisplayName and DisplayName.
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
                // Bad base64 icon data is written to the trace and skipped, leaving IconData
                // unset, so one bad image does not stop the contact from loading.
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
                this.Dirty = (node.dirty != 0);
                this.Stared = (node.stared != 0);
            }

            public override object Clone()
            {
                var copy = (ContactNodeItem)base.Clone();
                return copy;
            }

            public ContactResponse.ContactNode Node(DataItemState dstate)
            {
                var node = new ContactResponse.ContactNode();
                node.id = this.ID;
                // Removal and other states send only the ID. Full fields are sent only for Add and
                // Update.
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
                // This overwrites the value set from StructName.DisplayName a few lines above, so
                // the DisplayName field is what gets sent.
                node.name = this.DisplayName;
                node.prefix = this.StructName.Prefix;
                node.suffix = this.StructName.Suffix;
                node.phoneticgiven = this.PhoneticGivenName;
                node.phoneticmiddle = this.PhoneticMiddleName;
                node.phoneticfamily = this.PhoneticFamilyName;
                node.ringtone = this.Ringtone;
                node.icon = this.Icon;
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
                node.dirty = this.Dirty ? 1 : 0;
                node.stared = this.Stared ? 1 : 0;

                return node;
            }
        }
    }
    partial class Contact
    {
        /// <summary>
        /// Lets the sync reply handlers move a sub-item from its temporary ID to the ID the phone
        /// assigned, without knowing the item type.
        /// </summary>
        internal interface ISubCollection
        {
            void SetID(int oldid, int id);
        }
    }
}
