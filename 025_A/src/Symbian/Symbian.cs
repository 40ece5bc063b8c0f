/*
 * Keeps a device phone book in memory: SymbianSyncHandler owns a category list, a group list, a
 * contact list, a fixed lookup table and one lazily created SymbianSession. Read and Refresh ask
 * the contact list for a SyncTask, hook their own completion handler onto it and start it. The
 * task pulls contacts through the session, reporting 0–50 progress from the session and 50–100
 * while adding them. Refresh also marks every contact changed, writes them all back and then
 * disconnects. Connect, Disconnect and the Session getter lock on the handler, and Disconnect
 * marks both the handler and the contact list FAILED. The TRACE define keeps the Trace.WriteLine
 * call in ReadAll compiled in.
 */
#define TRACE

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ZALRELIN.Device;

namespace Symbian
{
    /// <summary>
    /// Holds one row of the lookup table; every field is set once in the constructor. ToString
    /// returns the display string, so a control that shows objects by ToString shows that text
    /// rather than the name.
    /// </summary>
    internal class SymbianListItem : IListItem
    {
        private int _typeCode;
        private string _stringValue;
        private string _name;
        private StringItemFormat _format;
        private StringItemJustification _justification;

        public SymbianListItem(int typeCode, string name, string stringValue, StringItemFormat format, StringItemJustification justification)
        {
            this._typeCode = typeCode;
            this._name = name;
            this._stringValue = stringValue;
            this._format = format;
            this._justification = justification;
        }
        public override string ToString()
        {
            return this._stringValue;
        }

        #region IListItem Members
        public int ItemTypeCode
        {
            get
            {
                return this._typeCode;
            }
        }
        public string ItemStringValue
        {
            get
            {
                return this._stringValue;
            }
        }
        public string ItemName
        {
            get 
            {
                return this._name;
            }
        }
        public StringItemFormat ItemFormat
        {
            get
            {
                return this._format;
            }
        }
        public StringItemJustification ItemJustification
        {
            get
            {
                return this._justification;
            }
        }
        #endregion
    }

    /// <summary>
    /// Starts filled with a fixed set of rows, kept in insertion order, which is also the order the
    /// integer indexer uses. Every type code in the constructor is distinct, but name keys repeat
    /// across formats. Lookups therefore match on type code plus format.
    /// </summary>
    internal class SymbianListTable : List<IListItem>, IListTable, ICollection, IEnumerable
    {
        public SymbianListTable()
        {
            // Each display string comes from LocalHelper.LoadString, given a separate key and then
            // the row's own name. The same name key is reused in the send, receive and remove rows
            // below, so a name alone does not pick out one row.
            AddListItem(33, StringTable.Get(1561), LocalHelper.LoadString(StringTable.Get(1570), StringTable.Get(1561)), StringItemFormat.ITEM_CONTACT);
            AddListItem(34, StringTable.Get(1368), LocalHelper.LoadString(StringTable.Get(1351), StringTable.Get(1368)), StringItemFormat.ITEM_CONTACT);
            AddListItem(64, StringTable.Get(1587), LocalHelper.LoadString(StringTable.Get(1600), StringTable.Get(1587)), StringItemFormat.ITEM_CONTACT);
            AddListItem(35, StringTable.Get(1621), LocalHelper.LoadString(StringTable.Get(1630), StringTable.Get(1621)), StringItemFormat.ITEM_CONTACT);
            AddListItem(36, StringTable.Get(1647), LocalHelper.LoadString(StringTable.Get(1654), StringTable.Get(1647)), StringItemFormat.ITEM_CONTACT);
            AddListItem(32, StringTable.Get(1669), LocalHelper.LoadString(StringTable.Get(1680), StringTable.Get(1669)), StringItemFormat.ITEM_CONTACT);
            AddListItem(96, StringTable.Get(1699), LocalHelper.LoadString(StringTable.Get(1710), StringTable.Get(1699)), StringItemFormat.ITEM_CONTACT);
            AddListItem(37, StringTable.Get(1729), LocalHelper.LoadString(StringTable.Get(1738), StringTable.Get(1729)), StringItemFormat.ITEM_CONTACT);
            AddListItem(80, StringTable.Get(1755), LocalHelper.LoadString(StringTable.Get(1762), StringTable.Get(1755)), StringItemFormat.ITEM_CONTACT);
            AddListItem(112, StringTable.Get(1777), LocalHelper.LoadString(StringTable.Get(1786), StringTable.Get(1777)), StringItemFormat.ITEM_CONTACT);
            AddListItem(48, StringTable.Get(1803), LocalHelper.LoadString(StringTable.Get(1814), StringTable.Get(1803)), StringItemFormat.ITEM_CONTACT);
            AddListItem(65, StringTable.Get(1833), LocalHelper.LoadString(StringTable.Get(1856), StringTable.Get(1833)), StringItemFormat.ITEM_CONTACT);
            AddListItem(81, StringTable.Get(1885), LocalHelper.LoadString(StringTable.Get(1902), StringTable.Get(1885)), StringItemFormat.ITEM_CONTACT);
            AddListItem(97, StringTable.Get(1925), LocalHelper.LoadString(StringTable.Get(1946), StringTable.Get(1925)), StringItemFormat.ITEM_CONTACT);
            AddListItem(113, StringTable.Get(1973), LocalHelper.LoadString(StringTable.Get(1992), StringTable.Get(1973)), StringItemFormat.ITEM_CONTACT);
            AddListItem(66, StringTable.Get(2017), LocalHelper.LoadString(StringTable.Get(2040), StringTable.Get(2017)), StringItemFormat.ITEM_CONTACT);
            AddListItem(82, StringTable.Get(2069), LocalHelper.LoadString(StringTable.Get(2086), StringTable.Get(2069)), StringItemFormat.ITEM_CONTACT);
            AddListItem(98, StringTable.Get(2109), LocalHelper.LoadString(StringTable.Get(2130), StringTable.Get(2109)), StringItemFormat.ITEM_CONTACT);
            AddListItem(114, StringTable.Get(2157), LocalHelper.LoadString(StringTable.Get(2176), StringTable.Get(2157)), StringItemFormat.ITEM_CONTACT);

            // These rows reuse the first, second and sixth contact names, with their own type
            // codes. For example, the name at 1561 has code 33 as ITEM_CONTACT, 258 as ITEM_SEND,
            // 260 as ITEM_RECEIVE and 273 as ITEM_REMOVE.
            AddListItem(258, StringTable.Get(1561), LocalHelper.LoadString(StringTable.Get(1570), StringTable.Get(1561)), StringItemFormat.ITEM_SEND);
            AddListItem(257, StringTable.Get(1368), LocalHelper.LoadString(StringTable.Get(1351), StringTable.Get(1368)), StringItemFormat.ITEM_SEND);
            AddListItem(256, StringTable.Get(1669), LocalHelper.LoadString(StringTable.Get(1680), StringTable.Get(1669)), StringItemFormat.ITEM_SEND);

            AddListItem(260, StringTable.Get(1561), LocalHelper.LoadString(StringTable.Get(1570), StringTable.Get(1561)), StringItemFormat.ITEM_RECEIVE);
            AddListItem(261, StringTable.Get(1368), LocalHelper.LoadString(StringTable.Get(1351), StringTable.Get(1368)), StringItemFormat.ITEM_RECEIVE);
            AddListItem(259, StringTable.Get(1669), LocalHelper.LoadString(StringTable.Get(1680), StringTable.Get(1669)), StringItemFormat.ITEM_RECEIVE);

            AddListItem(273, StringTable.Get(1561), LocalHelper.LoadString(StringTable.Get(1570), StringTable.Get(1561)), StringItemFormat.ITEM_REMOVE);
            AddListItem(274, StringTable.Get(1368), LocalHelper.LoadString(StringTable.Get(1351), StringTable.Get(1368)), StringItemFormat.ITEM_REMOVE);
            AddListItem(272, StringTable.Get(1669), LocalHelper.LoadString(StringTable.Get(1680), StringTable.Get(1669)), StringItemFormat.ITEM_REMOVE);

            AddListItem(288, StringTable.Get(2201), LocalHelper.LoadString(StringTable.Get(2208), StringTable.Get(2201)), StringItemFormat.ITEM_CALENDAR);
            AddListItem(289, StringTable.Get(2223), LocalHelper.LoadString(StringTable.Get(2230), StringTable.Get(2223)), StringItemFormat.ITEM_CALENDAR);
            AddListItem(304, StringTable.Get(2245), LocalHelper.LoadString(StringTable.Get(2254), StringTable.Get(2245)), StringItemFormat.ITEM_CALENDAR);

            AddListItem(1, StringTable.Get(1368), LocalHelper.LoadString(StringTable.Get(1351), StringTable.Get(1368)), StringItemFormat.ITEM_GROUP);

            AddListItem(9, StringTable.Get(2271), LocalHelper.LoadString(StringTable.Get(2288), StringTable.Get(2271)), StringItemFormat.ITEM_MESSAGE);
            AddListItem(19, StringTable.Get(2313), LocalHelper.LoadString(StringTable.Get(2336), StringTable.Get(2313)), StringItemFormat.ITEM_MESSAGE);
        }
        /// <summary>
        /// Appends to the end of the list, so a row added later gets the next index. The new item
        /// is returned so a caller can keep a typed reference.
        /// </summary>
        public SymbianListItem AddListItem(int typeCode, string name, string stringValue, StringItemFormat format, StringItemJustification justification)
        {
            SymbianListItem item = new SymbianListItem(typeCode, name, stringValue, format, justification);
            this.Add(item);
            return item;
        }
        /// <summary>
        /// The explicit interface version forwards to the typed overload, so both paths add the
        /// same kind of item.
        /// </summary>
        IListItem IListTable.AddListItem(int typeCode, string name, string stringValue, StringItemFormat format, StringItemJustification justification)
        {
            return AddListItem(typeCode, name, stringValue, format, justification);
        }
        /// <summary>
        /// Every constructor row goes through this overload, so all built-in rows are JUSTIFY_LEFT.
        /// </summary>
        public SymbianListItem AddListItem(int typeCode, string name, string stringValue, StringItemFormat format)
        {
            return AddListItem(typeCode, name, stringValue, format, StringItemJustification.JUSTIFY_LEFT);
        }
        #region IListTable Members
        /// <summary>
        /// A linear scan that returns the first row whose type code and format are both exactly
        /// equal, or null if there is none. Because format is compared with ==, a combined format
        /// mask never matches here, unlike in FindItems.
        /// </summary>
        public IListItem FindItem(int typeCode, StringItemFormat format)
        {
            foreach (IListItem item in this)
            {
                if (item.ItemTypeCode == typeCode && item.ItemFormat == format)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Parses with int.TryParse, so null, non-numeric or out-of-range text returns null instead
        /// of throwing. For example, "258" with ITEM_SEND parses to 258 and finds the row added for
        /// the send group.
        /// </summary>
        public IListItem FindItem(string typeCode, StringItemFormat format)
        {
            int intTypeCode;
            if (int.TryParse(typeCode, out intTypeCode))
            {
                return FindItem(intTypeCode, format);
            }
            return null;
        }
        /// <summary>
        /// Treats format as a bit mask: a row is included if its format shares any bit with the
        /// argument. A mask of several formats returns the rows of every matching group in table
        /// order. A mask of zero returns an empty array.
        /// </summary>
        public IListItem[] FindItems(StringItemFormat format)
        {
            List<IListItem> list = new List<IListItem>();
            foreach (IListItem item in this)
            {
                if ((item.ItemFormat & format) != 0)
                {
                    list.Add(item);
                }
            }
            return list.ToArray();
        }
        /// <summary>
        /// Uses the same exact match as FindItem but returns the display string. When nothing
        /// matches it returns string.Empty instead of null, so a missing row and a row with an
        /// empty display string look the same.
        /// </summary>
        public string GetItemName(int typeCode, StringItemFormat format)
        {
            foreach (IListItem item in this)
            {
                if (item.ItemTypeCode == typeCode && item.ItemFormat == format)
                {
                    return item.ItemStringValue;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Forwards to List&lt;T&gt;'s indexer, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        IListItem IListTable.this[int index]
        {
            get
            {
                return this[index];
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds groups as SymbianDataItem objects on top of DataItemList. New groups share the handler
    /// that owns this list, and lookups are linear scans over the items in list order.
    /// </summary>
    internal class SymbianDataItemList : DataItemList<SymbianDataItem, IStringItem>, IStringItemList, ICollection<IStringItem>, IEnumerable<IStringItem>, IEnumerable, ISyncReadable, ISyncWritable, IUSyncObject, ISyncList
    {
        private SymbianSyncHandler _parent;
        private IDeviceConnection _connection;
        private SyncState _syncState;

        /// <summary>
        /// Takes the connection from the parent at construction, so the parent's connection must
        /// already be set when this runs.
        /// </summary>
        internal SymbianDataItemList(SymbianSyncHandler parent)
        {
            _parent = parent;
            _connection = parent.Connection;
        }

        public AsyncResult Read(SyncCompletedHandler handler, object state)
        {
            return null;
        }
        /// <summary>
        /// The item is added before it is returned, so edits the caller makes afterwards go to the
        /// object already in the list.
        /// </summary>
        public IStringItem Create()
        {
            SymbianDataItem item = new SymbianDataItem(_parent);
            Add(item); 
            return item; 
        }
        public IStringItem Create(string name)
        {
            SymbianDataItem item = new SymbianDataItem(_parent, name);
            Add(item); 
            return item; 
        }
        IStringItem IStringItemList.FindByName(string name)
        {
            return FindByName(name);
        }
        /// <summary>
        /// Compares with string.Compare ignoring case, so "Work" and "work" match; the first match
        /// in list order wins. Each element is cast to SymbianDataItem, which holds because Create
        /// only adds that type.
        /// </summary>
        public SymbianDataItem FindByName(string name)
        {
            foreach (SymbianDataItem item in (IEnumerable<IStringItem>)this)
            {
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return item;
                }
            }
            return null;
        }
        IStringItem IStringItemList.FindById(int id)
        {
            return FindById(id);
        }
        /// <summary>
        /// Returns the first item with the given Id or null. Ids come from Random in ItemData, so
        /// nothing here stops two items from sharing an Id.
        /// </summary>
        public SymbianDataItem FindById(int id)
        {
            foreach (SymbianDataItem item in (IEnumerable<IStringItem>)this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }
        public AsyncResult Write(SyncCompletedHandler handler, object state)
        {
            return Write(handler, null, state);
        }
        public AsyncResult Write(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, object state)
        {
            return null;
        }
        public UStringItemClassConstraints PermittedItemClasses
        {
            get { return UStringItemClassConstraints.NONE; }
        }
        /// <summary>
        /// The setter is internal, so only code in this assembly can change the state.
        /// </summary>
        public SyncState SyncState
        {
            get { return _syncState; }
            internal set { _syncState = value; }
        }
        public SyncVersionOption RequestedVersionConstraint
        {
            get { return SyncVersionOption.NONE; }
        }
        void IStringItemList.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }
        IStringItem IStringItemList.this[int index]
        {
            get
            {
                return base[index];
            }
        }
        /// <summary>
        /// Reports the base list's Version, not _syncState; this class itself never increments any
        /// counter.
        /// </summary>
        int IUSyncObject.SyncVersion
        {
            get
            {
                return base.Version;
            }
        }
    }

    /// <summary>
    /// Holds categories as a plain List&lt;ICategory&gt;. Create throws NotSupportedException, so
    /// entries can only be added through List&lt;ICategory&gt;.Add.
    /// </summary>
    internal class SymbianCategoryList : List<ICategory>, ICategoryList, ICollection<ICategory>, IEnumerable<ICategory>, IEnumerable, IUSyncObject
    {
        private IDeviceConnection _connection;
        private SyncState _syncState;
        private int _syncVersion;

        /// <summary>
        /// _syncVersion starts at 0, and nothing in this class changes it afterwards.
        /// </summary>
        internal SymbianCategoryList(IDeviceConnection connection)
        {
            _connection = connection;
            _syncVersion = 0;
        }

        public AsyncResult Read(SyncCompletedHandler handler, object state)
        {
            return null;
        }
        public ICategory Create()
        {
            throw new NotSupportedException();
        }
        public ICategory Create(string name)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Case-insensitive first match, the same rule as the group list's FindByName.
        /// </summary>
        public ICategory FindByName(string name)
        {
            foreach (ICategory item in this)
            {
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return item;
                }
            }
            return null;
        }
        public UStringItemClassConstraints PermittedItemClasses
        {
            get { return UStringItemClassConstraints.ALL; }
        }
        public SyncState SyncState
        {
            get { return _syncState; }
            internal set { _syncState = value; }
        }
        public int SyncVersion
        {
            get { return _syncVersion; }
        }
        public SyncVersionOption RequestedVersionConstraint
        {
            get { return SyncVersionOption.NONE; }
        }
        /// <summary>
        /// The explicit interface RemoveAt forwards to List&lt;ICategory&gt;.RemoveAt, so a bad
        /// index throws the List exception.
        /// </summary>
        void ICategoryList.RemoveAt(int index)
        {
            RemoveAt(index);
        }
        ICategory ICategoryList.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }

    /// <summary>
    /// A group entry. Id, Name, Comment, RingTone and Image live in the ItemData held by
    /// DataItemBase, while Flags lives in a field on the item itself.
    /// </summary>
    internal class SymbianDataItem : DataItemBase<SymbianDataItem.ItemData>, IStringItem, IDataItem, ICloneableItem, IWritableItem, ISyncItem
    {
        private SymbianSyncHandler _parent;
        private int _flags;

        internal SymbianDataItem(SymbianSyncHandler parent)
        {
            _parent = parent;
        }
        /// <summary>
        /// Writes the name straight into Data, so the named constructor depends on the base having
        /// a Data object available during construction.
        /// </summary>
        internal SymbianDataItem(SymbianSyncHandler parent, string name)
        {
            _parent = parent;
            Data.Name = name;
        }
        /// <summary>
        /// The clone shares the same parent handler and carries over Name, Id, Flags, RingTone and
        /// Image; other ItemData fields keep their defaults. The copied Id replaces the random Id
        /// the new item's data started with.
        /// </summary>
        public object Clone()
        {
            SymbianDataItem item = new SymbianDataItem(_parent, Name);
            item.Id = Id;
            item.Flags = _flags;
            item.RingTone = RingTone;
            item.Image = Image;
            return item;
        }
        public AsyncResult Write(SyncItemCompletedHandler handler, object state)
        {
            return null;
        }
        /// <summary>
        /// Returns a new empty array on every call, so callers can't add members through it.
        /// </summary>
        public IContact[] Members
        {
            get
            {
                return new IContact[0];
            }
        }
        public int Id
        {
            get
            {
                return Data.Id;
            }
            set
            {
                Data.Id = value;
            }
        }
        public string Name
        {
            get 
            {
                return Data.Name;
            }
            set
            {
                Data.Name = value;
            }
        }
        public string Comment
        {
            get
            {
                return Data.Comment;
            }
            set
            {
                Data.Comment = value;
            }
        }
        public string RingTone
        {
            get
            {
                return Data.RingTone;
            }
            set
            {
                Data.RingTone = value;
            }
        }
        public string Image
        {
            get
            {
                return Data.Image;
            }
            set
            {
                Data.Image = value;
            }
        }
        /// <summary>
        /// Flags is stored outside ItemData, so code that copies or reads only Data does not see
        /// it; Clone copies it explicitly for that reason.
        /// </summary>
        public int Flags
        {
            get
            {
                return _flags;
            }
            set
            {
                _flags = value;
            }
        }

        /// <summary>
        /// The per-item record, with public fields used directly through Data. Only Id gets a value
        /// in the constructor; the other fields start as null, 0 or false.
        /// </summary>
        public class ItemData : IItemData
        {
            public int Id;
            public string Key;
            public string Name;
            public string Comment;
            public string RingTone;
            public string Image;
            public string Extra;
            public int Version;
            public bool Deleted;

            public ItemData()
            {
                // Seeds Random from a fresh Guid hash, so items created in the same instant still
                // get different seeds. Random.Next gives a non-negative int below int.MaxValue.
                Random random = new Random(Guid.NewGuid().GetHashCode());
                Id = random.Next();
            }
            /// <summary>
            /// Leaves every field unchanged; calling it has no effect on the data.
            /// </summary>
            public void Reset()
            {
            }
        }
    }

    /// <summary>
    /// A category with a settable name, description and type. Id has no setter, so it stays 0
    /// unless code with access to the protected _id sets it. Enabled always reads true, and its
    /// setter ignores the value.
    /// </summary>
    internal class SymbianCategory : ICategory
    {
        protected string _name;
        protected string _description;
        protected int _id;
        protected CategoryType _type;

        public SymbianCategory()
        {
        }
        /// <summary>
        /// MemberwiseClone copies the fields one by one; they are strings, an int and a
        /// CategoryType, so the copy shares no mutable field with the original.
        /// </summary>
        public virtual object Clone()
        {
            SymbianCategory item = (SymbianCategory)MemberwiseClone();
            return item;
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        public CategoryType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        public int Id
        {
            get
            {
                return _id;
            }
        }
        public bool Enabled
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
    }

    /// <summary>
    /// Ties the phone book together: it creates the four collections, hands itself to the contact
    /// and group lists, and owns the single session they reach through Session.
    /// </summary>
    internal class SymbianSyncHandler : IPhoneBook, ISyncHandler, IDisposable, IConnectable, IUSyncObject
    {
        private IDeviceConnection _connection;
        private SymbianCategoryList _categories;
        private SymbianDataItemList _groups;
        private SymbianContactList _contacts;
        private SymbianListTable _listTable;
        private SyncState _syncState;
        private int _syncVersion;
        private SymbianSession _session;

        /// <summary>
        /// _connection is assigned first because the SymbianDataItemList constructor reads
        /// parent.Connection. Creating the lists before that line would leave the group list
        /// holding null.
        /// </summary>
        public SymbianSyncHandler(IDeviceConnection connection)
        {
            _connection = connection;
            _categories = new SymbianCategoryList(connection);
            _groups = new SymbianDataItemList(this);
            _contacts = new SymbianContactList(this, connection);
            _listTable = new SymbianListTable();
        }
        /// <summary>
        /// The finalizer and Dispose both dispose the session; Dispose also suppresses finalization
        /// so it runs only once.
        /// </summary>
        ~SymbianSyncHandler()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The session is copied to a local and the field cleared before Dispose is called, so a
        /// second Dispose call finds null and does not dispose it again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            SymbianSession session = _session;
            if (session != null)
            {
                _session = null;
                session.Dispose();
            }
        }
        /// <summary>
        /// OnRefreshCompleted is subscribed before Start, so a task that finishes at once still
        /// raises the event to this handler. The caller's handler is passed to the task separately.
        /// </summary>
        public AsyncResult Refresh(SyncCompletedHandler handler, object state)
        {
            _syncState = SyncState.READING;
            SyncTask task = _contacts.CreateRewriteTask(handler, state);
            task.Completed += new SyncCompletedHandler(OnRefreshCompleted);
            task.Start();
            return task;
        }
        private void OnRefreshCompleted(object sender, SyncCompletedEventArgs e)
        {
            OnReadCompleted(sender, e);
        }
        /// <summary>
        /// NONE finishes at once with success. NORMAL also finishes at once if the handler is
        /// already SYNCHRONIZED, and otherwise reads. FULL always refreshes. Any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public AsyncResult Synchronize(SyncMode mode, SyncCompletedHandler handler, object state)
        {
            switch (mode)
            {
                case SyncMode.NONE:
                    return new CompletedSyncResult(true, handler, state);
                case SyncMode.NORMAL:
                    if (SyncState == SyncState.SYNCHRONIZED)
                    {
                        return new CompletedSyncResult(true, handler, state);
                    }
                    return Read(handler, state);
                case SyncMode.FULL:
                    return Refresh(handler, state);
                default:
                    throw new ArgumentOutOfRangeException(StringTable.Get(2367));
            }
        }
        public AsyncResult Update(SyncMode mode, SyncCompletedHandler handler, object state)
        {
            return null;
        }
        /// <summary>
        /// Same wiring as Refresh, but uses a read-only task. Until the task completes, SyncState
        /// stays READING, so a NORMAL Synchronize during that time starts another read.
        /// </summary>
        public AsyncResult Read(SyncCompletedHandler handler, object state)
        {
            _syncState = SyncState.READING;
            SyncTask task = _contacts.CreateReadTask(handler, state);
            task.Completed += new SyncCompletedHandler(OnReadCompleted);
            task.Start();
            return task;
        }
        /// <summary>
        /// This handler state is set to SYNCHRONIZED when the task succeeds and FAILED otherwise.
        /// The contact list keeps its own state.
        /// </summary>
        private void OnReadCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResultCode.SUCCESS)
            {
                _syncState = SyncState.SYNCHRONIZED;
            }
            else
            {
                _syncState = SyncState.FAILED;
            }
            // The version rises on success and on failure alike, so an observer comparing versions
            // sees that a sync attempt finished either way.
            _syncVersion++;
        }
        /// <summary>
        /// Sets both this handler and the contact list to FAILED and bumps only this handler's
        /// version; Disconnect calls it whenever a session exists.
        /// </summary>
        internal void MarkFailed()
        {
            _syncState = SyncState.FAILED;
            _contacts.SyncState = SyncState.FAILED;
            _syncVersion++;
        }
        public int ProgressWeight
        {
            get
            {
                return 50;
            }
        }
        /// <summary>
        /// Connect either creates a session or closes the existing one, then opens it. It runs
        /// under the same lock as Disconnect.
        /// </summary>
        public bool Connect()
        {
            lock (this)
            {
                if (_session == null)
                {
                    _session = new SymbianSession(this);
                }
                else
                {
                    // Disconnect takes lock(this) again on the same thread, which a Monitor
                    // allows. It marks the handler and contacts FAILED and closes the session, and
                    // then the same session object is reopened below.
                    Disconnect(null, null);
                }
                return _session.Open();
            }
        }
        /// <summary>
        /// Abort runs outside the lock so it can interrupt a Connect that is blocked in Open.
        /// </summary>
        public void Cancel()
        {
            // Reads the field once into a local, so a Dispose that clears _session on another
            // thread cannot leave a null between the check and the Abort call.
            SymbianSession session = _session;
            if (session != null)
            {
                session.Abort();
            }
        }
        public AsyncResult Disconnect()
        {
            return Disconnect(null, null);
        }
        /// <summary>
        /// With no session it returns a completed success and leaves all state alone. With a
        /// session it marks failure before Close and keeps the session object, so a later Connect
        /// or Session reuses it.
        /// </summary>
        public AsyncResult Disconnect(SyncCompletedHandler handler, object state)
        {
            lock (this)
            {
                bool closed = true;
                SymbianSession session = _session;
                if (session != null)
                {
                    MarkFailed();
                    closed = session.Close();
                }
                return new CompletedSyncResult(closed, handler, state);
            }
        }
        /// <summary>
        /// Creates the session lazily under the same lock as Connect, so two callers can't each
        /// create one. The getter does not open the session; ReadAll uses it without calling
        /// Connect.
        /// </summary>
        internal SymbianSession Session
        {
            get
            {
                lock (this)
                {
                    if (_session == null)
                    {
                        _session = new SymbianSession(this);
                    }
                    return _session;
                }
            }
        }
        public ICategoryList Categories
        {
            get
            {
                return _categories;
            }
        }
        public SymbianContactList Contacts
        {
            get
            {
                return _contacts;
            }
        }
        IContactList IPhoneBook.Contacts
        {
            get
            {
                return _contacts;
            }
        }
        public IStringItemList Groups
        {
            get
            {
                return _groups;
            }
        }
        public IListTable ListTable
        {
            get
            {
                return _listTable;
            }
        }
        public SyncState SyncState
        {
            get
            {
                return _syncState;
            }
        }
        public int SyncVersion
        {
            get
            {
                return _syncVersion;
            }
        }
        public SyncVersionOption RequestedVersionConstraint
        {
            get
            {
                return SyncVersionOption.ALL;
            }
        }
        internal IDeviceConnection Connection
        {
            get
            {
                return _connection;
            }
        }
        /// <summary>
        /// Always reports the same three feature flags, whatever the connection.
        /// </summary>
        public DeviceFeatures Features
        {
            get
            {
                return DeviceFeatures.CONTACTS | DeviceFeatures.GROUPS | DeviceFeatures.CATEGORIES;
            }
        }
    }

    /// <summary>
    /// Holds contacts on top of DataItemList and drives reading and writing them through the
    /// handler's session, using SyncTask and CompositeSyncTask.
    /// </summary>
    internal class SymbianContactList : DataItemList<SymbianContact, IContact>, IContactList, ICollection<IContact>, IEnumerable<IContact>, IEnumerable, ISyncReadable, ISyncWritable, IUSyncObject, ISyncList
    {
        private SymbianSyncHandler _handler;
        private IDeviceConnection _connection;
        private SyncState _syncState;
        private int _syncVersion;
        /// <summary>
        /// _lastId is static, so it is shared by every contact list and holds only the Id given out
        /// most recently by any of them.
        /// </summary>
        private static int _lastId;

        internal SymbianContactList(SymbianSyncHandler handler, IDeviceConnection connection)
        {
            _handler = handler;
            _connection = connection;
        }
        /// <summary>
        /// Each new contact gets a random Id from a Guid-seeded Random and is added before it is
        /// returned.
        /// </summary>
        public IContact Create()
        {
            SymbianContact contact = new SymbianContact(_handler);
            Random random = new Random(Guid.NewGuid().GetHashCode());
            _lastId = random.Next();
            contact.Id = _lastId;
            Add(contact);
            return contact;
        }
        /// <summary>
        /// The contact is already in the list when the three fields are set, so they are written on
        /// the listed object.
        /// </summary>
        public IContact Create(string firstName, string lastName, string company)
        {
            IContact contact = Create();
            contact.FirstName = firstName;
            contact.LastName = lastName;
            contact.Company = company;
            return contact;
        }
        /// <summary>
        /// Returns the first contact that has any number equal to the argument, ignoring case.
        /// Numbers must otherwise match exactly, so "555 1234" does not match "5551234".
        /// </summary>
        public IContact FindByNumber(string number)
        {
            foreach (SymbianContact contact in (IEnumerable<IContact>)this)
            {
                foreach (IPhoneNumber phoneNumber in (IEnumerable<IPhoneNumber>)contact.PhoneNumbers)
                {
                    if (string.Compare(phoneNumber.Number, number, true) == 0)
                    {
                        return contact;
                    }
                }
            }
            return null;
        }
        IContact IContactList.FindById(int id)
        {
            return FindById(id);
        }
        public SymbianContact FindById(int id)
        {
            foreach (SymbianContact contact in (IEnumerable<IContact>)this)
            {
                if (contact.Id == id)
                {
                    return contact;
                }
            }
            return null;
        }
        /// <summary>
        /// Starts a read task without any completion hook here; ReadAll itself sets the final
        /// state, and OnWriteCompleted is not involved.
        /// </summary>
        public AsyncResult Read(SyncCompletedHandler handler, object state)
        {
            _syncState = SyncState.READING;
            SyncTask task = CreateReadTask(handler, state);
            task.Start();
            return task;
        }
        /// <summary>
        /// Returns an unstarted task so the caller can subscribe to Completed before calling Start,
        /// as the handler's Read does.
        /// </summary>
        internal SyncTask CreateReadTask(SyncCompletedHandler handler, object state)
        {
            SyncTask task = new SyncTask(new SyncWork(ReadAll), null, handler, state);
            return task;
        }
        internal SyncTask CreateRewriteTask(SyncCompletedHandler handler, object state)
        {
            SyncTask task = new SyncTask(new SyncWork(RewriteAll), null, handler, state);
            return task;
        }
        /// <summary>
        /// Clears the list, connects, reads every contact, marks them all changed and writes them
        /// back, then clears the list again and disconnects. After a refresh the in-memory list is
        /// therefore empty. Errors set FAILED and are rethrown as an ArgumentException that carries
        /// only the message text.
        /// </summary>
        private bool RewriteAll(SyncTask task, object state)
        {
            base.ListClear();
            bool written = false;
            try
            {
                // The Boolean from Connect is not checked. If a session already exists, Connect
                // disconnects it first, which marks the handler and this list FAILED before the
                // read starts.
                _handler.Connect();
                SymbianSession session = _handler.Session;
                session.Progress = new ProgressHandler(task.ReportProgress);
                // While this call runs, the session reports progress through the ProgressHandler
                // assigned above; progress is then pinned at 50 before the adding loop.
                List<SymbianContact> contacts = session.ReadContacts(0, 50);
                task.ReportProgress(50);
                int count = 0;
                int lastProgress = 50;
                foreach (SymbianContact contact in contacts)
                {
                    count++;
                    base.ListAdd(contact);
                    contact.ResetChanges();
                    // Integer math spreads the second half of progress over the contacts. With 3
                    // contacts: 50+50/3=66, 50+100/3=83, then 100. Equal values are skipped, and
                    // an empty list never enters the loop, so there is no division by zero.
                    int progress = 50 + count * 50 / contacts.Count;
                    if (progress != lastProgress)
                    {
                        task.ReportProgress(progress);
                        lastProgress = progress;
                    }
                }
                // Marking every contact changed makes GetChanges in Write return all of them, so
                // each is written back. Wait blocks until the composite task completes and
                // OnWriteCompleted has set the state.
                _syncVersion++;
                _syncState = SyncState.SYNCHRONIZED;
                foreach (SymbianContact contact in (IEnumerable<IContact>)this)
                {
                    contact.MarkChanged();
                }
                Write(null, null).Wait();
                base.ListClear();
                // Disconnect calls MarkFailed on the handler whenever a session exists. That sets
                // the contact list's state to FAILED, so the write result is taken before it.
                written = _syncState == SyncState.SYNCHRONIZED;
                _handler.Disconnect(null, null);
            }
            catch (Exception ex)
            {
                _syncState = SyncState.FAILED;
                // Wrapping in ArgumentException passes only the message to the task; the original
                // exception type is not kept.
                throw new ArgumentException(ex.Message);
            }
            return written;
        }
        /// <summary>
        /// Like the first half of RewriteAll, but it uses Session without calling Connect and
        /// writes nothing back. On error it sets FAILED and traces the message instead of throwing,
        /// and it returns true only when the state ended SYNCHRONIZED.
        /// </summary>
        internal bool ReadAll(SyncTask task, object state)
        {
            // Clearing first means a failed read leaves the list empty, not half old and half new.
            base.ListClear();
            try
            {
                SymbianSession session = _handler.Session;
                session.Progress = new ProgressHandler(task.ReportProgress);
                List<SymbianContact> contacts = session.ReadContacts(0, 50);
                task.ReportProgress(50);
                int count = 0;
                int lastProgress = 50;
                foreach (SymbianContact contact in contacts)
                {
                    count++;
                    base.ListAdd(contact);
                    // ResetChanges on each freshly read contact means a later Write sends only
                    // edits made after the read.
                    contact.ResetChanges();
                    int progress = 50 + count * 50 / contacts.Count;
                    if (progress != lastProgress)
                    {
                        task.ReportProgress(progress);
                        lastProgress = progress;
                    }
                }
                _syncVersion++;
                _syncState = SyncState.SYNCHRONIZED;
            }
            catch (Exception ex)
            {
                _syncState = SyncState.FAILED;
                Trace.WriteLine(string.Concat(StringTable.Get(2382), ex.Message));
            }
            return _syncState == SyncState.SYNCHRONIZED;
        }
        public AsyncResult Write(SyncCompletedHandler handler, object state)
        {
            return Write(handler, null, state);
        }
        /// <summary>
        /// Builds one item task per changed contact and adds them all to a composite task before
        /// starting it. OnWriteCompleted sets the state when the composite finishes, and the
        /// caller's handler and itemHandler are passed through.
        /// </summary>
        public AsyncResult Write(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, object state)
        {
            // The state is WRITING from here until OnWriteCompleted runs.
            _syncState = SyncState.WRITING;
            CompositeSyncTask result = new CompositeSyncTask(new SyncCompletedHandler(OnWriteCompleted), handler, itemHandler, state);
            SymbianContact[] changes = base.GetChanges();
            for (int i = 0; i < changes.Length; i++)
            {
                SyncTask task = changes[i].Write(itemHandler, null);
                result.Add(task);
            }
            result.Start();
            return result;
        }
        /// <summary>
        /// The version rises on success and on failure, the same as the handler's OnReadCompleted.
        /// </summary>
        private void OnWriteCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResultCode.SUCCESS)
            {
                _syncState = SyncState.SYNCHRONIZED;
            }
            else
            {
                _syncState = SyncState.FAILED;
            }
            _syncVersion++;
        }
        public UStringItemClassConstraints PermittedItemClasses
        {
            get { return UStringItemClassConstraints.ALL; }
        }
        public SyncState SyncState
        {
            get { return _syncState; }
            // The handler's MarkFailed uses this internal setter to push FAILED into the list.
            internal set { _syncState = value; }
        }
        public SyncVersionOption RequestedVersionConstraint
        {
            get { return SyncVersionOption.ALL; }
        }
        void IContactList.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }
        IContact IContactList.this[int index]
        {
            get
            {
                return base[index];
            }
        }
        /// <summary>
        /// The interface version reports the base list's Version, which is separate from
        /// _syncVersion, the counter that ReadAll, RewriteAll and OnWriteCompleted increment.
        /// </summary>
        int IUSyncObject.SyncVersion
        {
            get
            {
                return base.Version;
            }
        }
    }
}
