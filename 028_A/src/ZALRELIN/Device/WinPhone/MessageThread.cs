/*
 * Represents one message conversation backed by a MsgThreadRecord, with its messages in a
 * MessageItemList owned by the thread. Times are kept in UTC in the record and converted back by
 * the Time getter. The sync requests return a SyncRequest built with false without doing any work,
 * and StartSync returns null with a null command. AcceptChanges cascades to the message list.
 */
using System;

using ZALRELIN.Device;
using ZALRELIN.Device.WinPhone.Serialization;

namespace ZALRELIN.Device.WinPhone
{
    internal class MessageThread : DataItemBase<MsgThreadRecord>, IMessageThread, IDataItem, IIdentifiable, ISyncItem
    {
        private WinPhoneDevice owner;
        private MessageItemList messages;
        private bool hasWatcher;

        internal MessageThread(WinPhoneDevice owner, MsgThreadRecord record)
        {
            this.owner = owner;
            // Only this constructor takes the record from its caller. The others write into the
            // record field they start with.
            this.record = record;
            this.messages = new MessageItemList(this);
        }

        internal MessageThread(WinPhoneDevice owner, int id, string[] numbers, DateTime time)
        {
            this.owner = owner;
            this.messages = new MessageItemList(this);
            this.record.Id = id;
            this.record.Numbers = numbers;
            // The time is converted to UTC before storage, matching the Time setter.
            this.record.Time = Util.DateTimeConv.ConverToUtc(time);
        }

        internal MessageThread(WinPhoneDevice owner, int id, string bindAddress,
            int messageCount, string displayName, string snippet, DateTime time)
            :this(owner, id, bindAddress, messageCount, displayName, snippet, time, false)
        {
        }

        /// <summary>
        /// When no display name is given, a contact lookup by the bound address is tried, and the
        /// resulting name is stored in the record.
        /// </summary>
        internal MessageThread(WinPhoneDevice owner, int id,
            string bindAddress, int messageCount, string displayName, string snippet, DateTime time,
            bool hasWatcher)
        {
            this.owner = owner;
            this.hasWatcher = hasWatcher;
            this.messages = new MessageItemList(this);
            this.record.Id = id;
            this.record.Snippet = snippet;
            this.record.MessageCount = messageCount;
            this.record.Time = Util.DateTimeConv.ConverToUtc(time);

            // If both the display name and the contact lookup give nothing, the name stays as
            // passed. It can be null or empty.
            string name = displayName;
            if (string.IsNullOrEmpty(name))
            {
                if (!string.IsNullOrEmpty(bindAddress))
                {
                    ContactRecord contact = owner.Device.Database.ContactDB.QueryByMobile(bindAddress);
                    if (contact != null)
                    {
                        name = contact.Name;
                    }
                }
            }

            // Numbers always holds one element here, even when bindAddress is null or empty.
            this.record.Numbers = new string[] { bindAddress };
            this.record.DisplayName = name;
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            messages.AcceptChanges();
        }

        public SyncCommand RequestSync(SyncCompletedHandler handler, object tag)
        {
            return new SyncRequest(false, handler, tag);
        }

        public SyncCommand RequestSyncItem(SyncItemCompletedHandler handler, object tag)
        {
            return new SyncRequest(false, handler, tag);
        }

        public SyncOperation StartSync(string bindAddress, string body, SmsType smsType, SyncCompletedHandler handler, out SyncCommand smsCommand)
        {
            smsCommand = null;
            return null;
        }

        #region properties

        internal WinPhoneDevice Owner
        {
            get { return owner; }
        }

        public int Id
        {
            get { return record.Id; }
            // Only code in this assembly can reassign the id.
            internal set { record.Id = value; }
        }

        public int MessageCount
        {
            get { return record.MessageCount; }
            set { record.MessageCount = value; }
        }

        public int UnReadCount
        {
            get { return record.UnReadCount; }
            set { record.UnReadCount = value; }
        }

        public string Snippet
        {
            get { return record.Snippet; }
            set { record.Snippet = value; }
        }

        /// <summary>
        /// Timestamp of the last SMS
        /// </summary>
        public DateTime Time
        {
            // Stored as UTC and converted on every read, so the value returned depends on the
            // conversion in Util.DateTimeConv.
            get { return Util.DateTimeConv.ConvertFromUtc(record.Time); }
            set { record.Time = Util.DateTimeConv.ConverToUtc(value); }
        }

        public bool AllRead
        {
            get { return record.AllRead; }
            set { record.AllRead = value; }
        }

        public string[] Numbers
        {
            // Returns the record's own array, so a caller changing an element changes the record.
            get { return record.Numbers; }
        }

        /// <summary>
        /// Returns the display name of the current thread.
        /// </summary>
        public string DisplayName
        {
            get 
            {
                return record.DisplayName;
            }
        }

        public MessageItemList Items
        {
            get { return messages; }
        }

        IMessageItemList IMessageThread.Items
        {
            get { return messages; }
        }

        public bool HasWatcher
        {
            get { return hasWatcher; }
        }

        #endregion

        #region Implement ISyncCommandPrecondition

        public BackupType[] PreConditions
        {
            // Always returns null.
            get { return null; }
        }

        #endregion
    }
}
