/*
 * Keeps the SMS data of a device in memory as a list of threads, where each thread holds its own
 * list of messages. StubSyncProvider owns one MessageThreadList and returns it through both the
 * typed Messages property and the interface property. MessageThreadList.DoRefresh throws away the
 * current threads and rebuilds them, with their MessageItem children, from the records in
 * MessageCache.Threads. A MessageItem keeps its MsgItemRecord as its buffer, so its property
 * setters write straight into that record. Each list keeps a counter that hands out ItemIds for
 * new threads and messages; the counter is incremented before the value is assigned.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.WinPhone.Serialization;

namespace ZALRELIN.Device.WinPhone
{
    #region StubSyncWProvider

    class StubSyncProvider : IStubSyncProvider
    {
        private WinPhoneDevice device;

        private const CommonDataBitmap Supported = (CommonDataBitmap)50;

        private MessageThreadList message;

        public StubSyncProvider(WinPhoneDevice device)
        {
            this.device = device;
            // The list gets a reference back to this provider so that every thread it builds or
            // creates gets the provider as its module.
            this.message = new MessageThreadList(this);     
        }

        public ISmsItem SyncCalllogItem(string path, string asName, SMSType kind, SyncCompletedHandler callback, out ISyncJob outer)
        {
            outer = null;
            return null;
        }

        /// <summary>
        /// The event is copied to a local variable before the null check, so a handler removed on
        /// another thread between the check and the call can't cause a NullReferenceException.
        /// </summary>
        internal void OnWriting(STW_DB_UpdateGUID_EventArgs args)
        {
            STW_DB_UpdateGUID_EventHandler handler = this.NotifyWriting;
            if (handler != null) handler(this, args);
        }
		
        /// <summary>
        /// The thread list is cleared at once, on the calling thread, before the job is built; the
        /// returned job only carries the caller's callback and args.
        /// </summary>
        public ISyncJob ClearCommonItem(SyncCompletedHandler callback, object args)
        {
            message.ListClear();
            return new AsyncJob(true, callback, args);
        }

        /// <summary>
        /// Adds up the loaded items of every thread, e.g. threads holding 3 and 2 messages give 5;
        /// an empty list gives 0. It counts the items in memory, not the MessageCount stored in the
        /// records.
        /// </summary>
        public int MessageCount
        {
            get
            {
                int ret = 0;
                foreach (MessageThread t in this.message)
                {
                    ret += t.Items.Count;
                }
                return ret;
            }
        }

        public WinPhoneDevice Device
        {
            get { return device; }
        }

        /// <summary>
        /// Returns the same instance as Messages, typed as the interface.
        /// </summary>
        IThreadsList IStubSyncProvider.Messages
        {
            get { return this.message; }
        }

        public MessageThreadList Messages
        {
            get { return this.message; }
        }

        IMessageList IStubSyncProvider.Calllogs
        {
            get { return null; }
        }

        public CommonDataBitmap Supports
        {
            get { return StubSyncProvider.Supported; }
        }

        public event STW_DB_UpdateGUID_EventHandler NotifyWriting;
    }

    #endregion

    #region WinPhone.Message

    class MessageThreadList : DeviceItemList<MessageThread, IThreadsItem>, IThreadsList
    {
        private StubSyncProvider module;
        /// <summary>
        /// Holds the highest ItemId seen during a refresh or handed out by Create. DoRefresh clears
        /// the list but not this counter, so the counter never goes down.
        /// </summary>
        private int itemIdBuffer;

        internal MessageThreadList(StubSyncProvider ser)
        {
            this.module = ser;
        }

        protected override bool DoRefresh(SyncTask args, object state)
        {
            // The existing threads are dropped first, so a refresh replaces the list instead of
            // adding to it.
            this.ListClear();

            MsgThreadRecord[] records = MessageCache.Threads;
            
            // If the cache has no thread records, the list stays empty and the refresh still
            // returns true.
            if (records != null)
            {
                foreach (MsgThreadRecord rec in records)
                {
                    MessageThread thread = new MessageThread(module, rec);
                    this.ListAdd(thread);
                    // The counter follows the largest loaded id. For example, after loading
                    // threads 3, 7 and 5 it holds 7, so the next Create assigns 8.
                    if (thread.ItemId > itemIdBuffer) { itemIdBuffer = thread.ItemId; }
                    // The thread is marked refreshed before its messages are loaded. Like the
                    // threads, messages go in through ListAdd rather than Add, and each one is
                    // marked refreshed right after it is added.
                    thread.OnRefreshed();

                    foreach (MsgItemRecord i in rec.Items)
                    {
                        MessageItem item = new MessageItem(thread, i);
                        thread.Items.ListAdd(item);
                        item.OnRefreshed();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the thread with specified ID, or null if not found.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        IThreadsItem IThreadsList.GetItemById(int id)
        {
            return this.GetItemById(id);
        }

        /// <summary>
        /// Scans the threads in order and returns the first one whose ItemId matches. If ids
        /// repeat, the later threads can't be reached this way.
        /// </summary>
        public MessageThread GetItemById(int id)
        {
            foreach (MessageThread thread in this)
            {
                if (thread.ItemId == id) { return thread; }
            }
            return null;
        }

        IThreadsItem IThreadsList.GetItemByNumbers(string[] numbers)
        {
            return this.GetItemByNumbers(numbers);
        }

        /// <summary>
        /// Returns the first thread for which IListHelper&lt;string&gt;.IsEquals reports that its
        /// numbers equal the given array, or null if none does.
        /// </summary>
        public MessageThread GetItemByNumbers(string[] numbers)
        {
            foreach (MessageThread thread in this)
            {
                if (IListHelper<string>.IsEquals(thread.Numbers, numbers)) { return thread; }
            }
            return null;
        }

        /// <summary>
        /// The id argument goes to the constructor, but ItemId is then overwritten from the
        /// counter, so the list's counter decides the id. Add is used here, unlike the ListAdd
        /// calls in DoRefresh.
        /// </summary>
        IThreadsItem IThreadsList.Create(int id, string[] numbers, DateTime time)
        {
            MessageThread thread = new MessageThread(module, id, numbers, time);
            thread.ItemId = ++itemIdBuffer;
            this.Add(thread);
            return thread;
        }

        /// <summary>
        /// Fills in an empty snippet, contact name and number, a message count of zero and the
        /// current local time.
        /// </summary>
        IThreadsItem IThreadsList.Create(int id)
        {
            return Create(id, string.Empty, 0, string.Empty, string.Empty, DateTime.Now);
        }

        public MessageThread Create(int id, string snippet, int msgCount, 
            string contactName, string number, DateTime time)
        {
            MessageThread thread = new MessageThread(module, id, snippet, msgCount, contactName, number, time);
            // Same numbering as the other Create: pre-increment, so the first thread created on an
            // empty, never-refreshed list gets ItemId 1.
            thread.ItemId = ++itemIdBuffer;
            this.Add(thread);
            return thread;
        }

        public DataStoreMedium DefaultStoreMedium
        {
            get
            {
              return DataStoreMedium.Device;
            }
        }

        void IThreadsList.Clear()
        {
            base.Clear();
        }

        bool IThreadsList.Remove(IThreadsItem item)
        {
            return base.Remove(item);
        }

        void IThreadsList.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        IThreadsItem IThreadsList.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }

    /// <summary>
    /// Holds the messages of one thread. Changes to the list are reported to the owning thread.
    /// </summary>
    class MessageList : CommonCollection<MessageItem, ISmsItem>, IMessageList
    {
        private MessageThread thread;
        /// <summary>
        /// Starts at 0 and is only raised by AddFirst, so the first message added this way gets
        /// ItemId 1.
        /// </summary>
        private int itemIdBuffer;
        internal MessageList(MessageThread thread)
        {
            this.thread = thread;
        }

        #region ICollection<ISmsItem> Members

        /// <summary>
        /// The base handling runs first. After that, an Add, Remove or Replace flags the owning
        /// thread as modified, but only while the thread is Fresh, so a thread that is already in
        /// another state isn't flagged again. Every other action is ignored.
        /// </summary>
        protected override void OnItemsChanged(ItemsChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            switch (e.Action)
            {
                case ItemsChangedAction.Add:
                case ItemsChangedAction.Remove:
                case ItemsChangedAction.Replace:
                    if (this.thread.DataStatus == ItemStatus.Fresh)
                    {
                        this.thread.OnItemModified();
                    }
                    break;
            }
        }

        /// <summary>
        /// Messages are loaded by MessageThreadList.DoRefresh, so both overrides report success
        /// without touching any data.
        /// </summary>
        protected override bool DoRefresh(SyncTask args, object state)
        {
            return true;
        }

        protected override bool DoCommit(SyncTask args, object state)
        {
            return true;
        }

        #endregion

        #region ICommonSmsList Members

       ISmsItem IMessageList.GetItemById(int id)
        {
            return this.GetItemById(id);
        }

        /// <summary>
        /// Scans the messages in order and returns the first whose ItemId matches, cast with as to
        /// MessageItem.
        /// </summary>
        public MessageItem GetItemById(int id)
        {
            foreach (ISmsItem sms in this)
            {
                if (sms.ItemId == id) { return sms as MessageItem; }
            }
            return null;
        }

        /// <summary>
        /// The new item is tied to this thread when it is built and is added with Add, which raises
        /// OnItemsChanged and can mark the thread modified.
        /// </summary>
        public MessageItem AddFirst()
        {
            MessageItem sms = new MessageItem(thread);
            sms.ItemId = ++itemIdBuffer;
            this.Add(sms);
            return sms;
        }

        public MessageItem AddFirst(SMSType type, string number, string content)
        {
            MessageItem sms = AddFirst();
            sms.SMSType = type;
            sms.PhoneNumber = number;
            sms.Content = content;
            // The time is converted with TimeConverter.ToStoreTime before it is assigned to Time.
            // The Time setter converts it again.
            sms.Time = TimeConverter.ToStoreTime(DateTime.Now);
            // Every message built by this overload starts out as UnSent.
            sms.SendingState = SendState.UnSent;
            return sms;
        }

        ISmsItem IMessageList.AddFirst(SMSType type, string number, string content)
        {
            return this.AddFirst(type, number, content);
        }
        
#endregion

        /// <summary>
        /// Counts the messages whose AlreadyRead is false, e.g. 5 messages with 2 read give 3; an
        /// empty list gives 0.
        /// </summary>
        public int UnReadCount
        {
            get
            {
                int ret = 0;
                foreach (ISmsItem sms in this)
                {
                    if (sms.AlreadyRead) { continue; }
                    ret++;
                }
                return ret;
            }
        }

        void IMessageList.Clear()
        {
            base.Clear();
        }

        bool IMessageList.Remove(ISmsItem item)
        {
            return base.Remove(item);
        }

        void IMessageList.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        ISmsItem IMessageList.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }

    /// <summary>
    /// Wraps one MsgItemRecord; most properties read and write its fields directly.
    /// </summary>
    class MessageItem : DataItem<MsgItemRecord>, ISmsItem
    {
        private MessageThread thread;
        internal MessageItem(MessageThread thread)
        {
            this.thread = thread;
            // The record's ThreadId is copied once, at construction, from the thread's ItemId at
            // that moment.
            this.ItemBuffer.ThreadId = thread.ItemId;
        }

        internal MessageItem(MessageThread thread, string number, string content, SMSType type)
        {
            this.thread = thread;
            this.ItemBuffer.Number = number;
            this.ItemBuffer.Content = content;
            this.ItemBuffer.SmsType = type;
            this.ItemBuffer.ThreadId = thread.ItemId;
        }

        internal MessageItem(MessageThread thread, MsgItemRecord item)
        {
            this.thread = thread;
            // The record passed in becomes the buffer itself, so the setters change the record
            // that came from the cache.
            this.ItemBuffer = item;
        }

        public ISyncJob Sync(SyncItemCompletedHandler callback, object args)
        {
            return new AsyncJob(false, callback, args);
        }

        public int ItemId
        {
            get
            {
               return this.ItemBuffer.Id;
            }
            internal set
            {
                this.ItemBuffer.Id = value;
            }
        }

        public string PhoneNumber
        {
            get
            {
                return this.ItemBuffer.Number;
            }

            set
            {
                this.ItemBuffer.Number = value;
            }
        }

        public string Content
        {
            get
            {
                return this.ItemBuffer.Content;
            }

            set
            {
                this.ItemBuffer.Content = value;
            }
        }

        public SMSType SMSType
        {
            get
            {
                return this.ItemBuffer.SmsType;
            }

            set
            {
                this.ItemBuffer.SmsType = value;
            }
        }

        /// <summary>
        /// The record keeps the time in store form; TimeConverter converts it in both directions.
        /// </summary>
        public DateTime Time
        {
            get
            {
                return TimeConverter.FromStoreTime(this.ItemBuffer.Time);
            }

            set
            {
                this.ItemBuffer.Time = TimeConverter.ToStoreTime(value);
            }
        }

        public SendState SendingState
        {
            get
            {
                return this.ItemBuffer.SendState;
            }

            set
            {
                this.ItemBuffer.SendState = value;
            }
        }

        public string ContactId
        {
            get
            {
                return this.ItemBuffer.ContactId;
            }
            set
            {
                this.ItemBuffer.ContactId = value;
            }
        }

        /// <summary>
        /// Reads the owning thread's current ItemId rather than the ThreadId copied into the
        /// record, and returns 0 when there is no thread.
        /// </summary>
        public int ThreadId
        {
            get
            {
                if (this.thread != null)
                {
                    return this.thread.ItemId;
                }
                return 0;
            }
        }

        public bool Locked
        {
            get
            {
                return this.ItemBuffer.Locked;
            }
            set { this.ItemBuffer.Locked = value; }
        }

        public bool AlreadyRead
        {
            get
            {
               return this.ItemBuffer.Read;
            }
            set
            {
                this.ItemBuffer.Read = value;
            }
        }


        public ICommonSMSType SmsTypeItem
        {
            get { return null; }
        }


        #region ISmsItem Members


        public string Subject
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion
    }
    #endregion
}
