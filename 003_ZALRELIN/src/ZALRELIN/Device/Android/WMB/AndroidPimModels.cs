/*
 * Models the phone's calendars and calendar events on the PC side and moves them between the two
 * over the client's IQ packet channel. CalendarInterface owns one CalendarList and one
 * CalendarEventList and passes itself to each, so their items can reach the client and the other
 * list. Reading sends get queries whose replies rebuild the lists and accept the new items, so
 * only later local edits count as changes. Uploading turns each changed item into a packet whose
 * action follows its change state. When the phone answers an added calendar with a new id, events
 * still pointing at the old id are re-pointed.
 */
using A;
using System;
using System.Collections.Generic;

using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android.WMB
{
    /// <summary>
    /// 手机端日历（包括日历及日历事件）的对象模型
    /// </summary>
    internal class CalendarInterface : ICalendarHelper, IPagedSynchable, IUploadable, ISynchable, ISyncVersioned, ISyncDescriptor
    {
        private AndroidPhone device;
        private CalendarEventList eventList;
        private CalendarList calendarList;
        /// <summary>
        /// State of the combined read or clear as a whole; each list also keeps its own state.
        /// </summary>
        private SyncState syncState;

        public CalendarInterface(AndroidPhone device)
        {
            this.device = device;
            calendarList = new CalendarList(this);
            eventList = new CalendarEventList(this);
        }

        /// <summary>
        /// Empties both lists and marks all three states NotSynch, so the next Download request
        /// reads from the phone again.
        /// </summary>
        internal void ResetState()
        {
            calendarList.ResetState();
            eventList.ResetState();
            syncState = SyncState.NotSynch;
        }

        public ISyncOperation Synchronize(SyncCompletedHandler handler, object state)
        {
            // Uses a page size of 100 events and no page info.
            return Synchronize(100, null, handler, state);
        }

        /// <summary>
        /// 从手机端读取日历及日历事件
        /// </summary>
        public ISyncOperation Synchronize(int pageSize, SyncPageInfo pageInfo, SyncCompletedHandler handler, object state)
        {
            syncState = SyncState.Synching;
            // The group reports to OnSyncCompleted as well as to the caller's handler, so this
            // object's state follows the combined result of both queries.
            SyncOperationGroup group = new SyncOperationGroup(device.Client, new SyncCompletedHandler(OnSyncCompleted), handler, state);
            // Calendars are queried unpaged, and events with pageSize and the caller's page info.
            // Each reply goes to the matching list's OnResponse, which rebuilds that list.
            group.Add(new IQPacket(IQPacketType.@get, new IQQuery(PhoneMultimediaManager.Properties.Resources.CalendarQueryName)), new IQResponseEventHandler(calendarList.OnResponse), state, 3);
            group.Add(new IQPacket(IQPacketType.@get, new IQQuery(PhoneMultimediaManager.Properties.Resources.CalendarEventQueryName, pageSize)), new IQResponseEventHandler(eventList.OnResponse), pageInfo, state, 9);
            group.Start();
            return group;
        }

        /// <summary>
        /// Any result other than Success marks the whole read failed, even if one of the two lists
        /// did load.
        /// </summary>
        private void OnSyncCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Success)
            {
                syncState = SyncState.SynchCompleted;
            }
            else
            {
                syncState = SyncState.SynchFail;
            }
        }

        /// <summary>
        /// 清空手机端的日历及日历事件
        /// </summary>
        public ISyncOperation Clear(SyncCompletedHandler handler, object state)
        {
            // OnClearCompleted is combined into the caller's delegate; if handler is null, the
            // combined delegate is OnClearCompleted alone.
            handler += new SyncCompletedHandler(OnClearCompleted);
            SyncOperationGroup group = new SyncOperationGroup(device.Client, handler, state);
            // Events are removed before calendars in the group. Each removal clears its local list
            // only if the phone answers with a response; otherwise it marks that list failed and
            // keeps its items.
            group.Add(new IQPacket(IQPacketType.@set, new MediaIQQuery(PhoneMultimediaManager.Properties.Resources.CalendarEventQueryName, MediaAction.@remove)), new IQResponseEventHandler(OnEventsRemoved), state);
            group.Add(new IQPacket(IQPacketType.@set, new MediaIQQuery(PhoneMultimediaManager.Properties.Resources.CalendarQueryName, MediaAction.@remove)), new IQResponseEventHandler(OnCalendarsRemoved), state);
            group.Start();
            return group;
        }

        public ISyncOperation SynchronizeFromDevice(SyncMode mode, SyncCompletedHandler handler, object state)
        {
            // Skip completes at once with success, and Clear removes everything on the phone.
            // Download reuses the data when the last read or clear succeeded, so a Download right
            // after a successful Clear does not read again. Any other mode throws.
            switch (mode)
            {
                case SyncMode.Skip:
                    return new CompletedSyncOperation(true, handler, state);
                case SyncMode.Download:
                    if (SyncState == SyncState.SynchCompleted)
                    {
                        return new CompletedSyncOperation(true, handler, state);
                    }
                    return Synchronize(handler, state);
                case SyncMode.Clear:
                    return Clear(handler, state);
                default:
                    throw new ArgumentOutOfRangeException(PhoneMultimediaManager.Properties.Resources.InvalidSyncMode);
            }
        }

        public ISyncOperation SynchronizeToDevice(SyncMode mode, SyncCompletedHandler handler, object state)
        {
            return null;
        }

        private void OnClearCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Success)
            {
                syncState = SyncState.SynchCompleted;
            }
            else
            {
                syncState = SyncState.SynchFail;
            }
        }

        private void OnEventsRemoved(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                eventList.ListClear();
                eventList.SyncState = SyncState.SynchCompleted;
            }
            else
            {
                eventList.SyncState = SyncState.SynchFail;
            }
        }

        private void OnCalendarsRemoved(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                calendarList.ListClear();
                calendarList.SyncState = SyncState.SynchCompleted;
            }
            else
            {
                calendarList.SyncState = SyncState.SynchFail;
            }
        }

        public AndroidPhone Device
        {
            get { return device; }
        }

        public AndroidClient Client
        {
            get { return device.Client; }
        }

        public ICalendarEventCollection Events
        {
            get { return eventList; }
        }

        public ICalendarCollection Calendars
        {
            get { return calendarList; }
        }

        public CalendarEventList EventList
        {
            get { return eventList; }
        }

        public CalendarList CalendarList
        {
            get { return calendarList; }
        }

        public SyncState SyncState
        {
            get { return syncState; }
        }

        public int SyncVersion
        {
            get
            {
                // Sum of both list versions, so it grows whenever either list's version does, such
                // as after each completed read.
                return ((IVersionedList)eventList).Version + ((IVersionedList)calendarList).Version;
            }
        }

        public SyncSupport Support
        {
            get { return SyncSupport.ReadWrite; }
        }

        public SyncCapability Capability
        {
            get { return SyncCapability.ReadWrite; }
        }

        /// <summary>
        /// 将电脑端的日历及日历事件的更改上传到手机端
        /// </summary>
        public ISyncOperation Upload(SyncCompletedHandler handler, object state)
        {
            // Adds one operation per changed calendar, then one per changed event, to a single
            // group. The caller's handler is its only completion handler, so unlike the lists' own
            // Upload methods this leaves every SyncState as it was.
            SyncOperationGroup group = new SyncOperationGroup(device.Client, handler, state);
            foreach (CalendarItem calendar in CalendarList.GetChanges())
            {
                ItemSyncOperation operation = calendar.CreateSyncOperation(null, null);
                group.Add(operation);
            }
            foreach (CalendarEvent calendarEvent in EventList.GetChanges())
            {
                ItemSyncOperation operation = calendarEvent.CreateSyncOperation(null, null);
                group.Add(operation);
            }
            group.Start();
            return group;
        }
    }

    /// <summary>
    /// 电脑端的日历对象
    /// </summary>
    internal class CalendarItem : SynchDataItem<CalendarItem.CalendarHelper>, ICalendarItem, ISynchItem, ICalendarInfo, IPacketItem, IIdentifiable, IDataItem
    {
        private CalendarInterface owner;

        internal CalendarItem(CalendarInterface owner)
        {
            // A new local calendar gets a non-negative random id seeded from a fresh Guid's hash.
            // OnResponse can replace it with the id the phone returns for the add.
            this.owner = owner;
            ((ISynchDataItem<CalendarHelper>)this).Data.id = new Random(Guid.NewGuid().GetHashCode()).Next();
        }

        internal CalendarItem(CalendarInterface owner, CalendarNode info)
        {
            // Fills the data from a phone node; CalendarList.OnResponse accepts changes on the
            // item right after this.
            this.owner = owner;
            ((ISynchDataItem<CalendarHelper>)this).Data.Assemble(info);
        }

        public ISyncOperation Synchronize(SyncItemCompletedHandler handler, object state)
        {
            // A null operation means there is nothing to send, so nothing is started and null is
            // returned.
            ItemSyncOperation operation = CreateSyncOperation(handler, state);
            if (operation != null)
            {
                operation.Start(owner.Client);
            }
            return operation;
        }

        /// <summary>
        /// 根据更改状态创建同步操作
        /// </summary>
        public ItemSyncOperation CreateSyncOperation(SyncItemCompletedHandler handler, object state)
        {
            // New and modified calendars need OnResponse to pick up ids from the reply. A delete
            // of a calendar whose Id is 0 is accepted locally, and the handler is called at once
            // with success. Null is then returned, as for any state not listed.
            switch (ChangeState)
            {
                case ItemState.NewChanges:
                    return CreateSyncOperation(new IQResponseEventHandler(OnResponse), handler, state);
                case ItemState.DeletedChanges:
                    if (Id != 0)
                    {
                        return CreateSyncOperation(null, handler, state);
                    }
                    //手机端不存在该日历，直接接受更改.
                    ((ISynchDataItem<CalendarHelper>)this).AcceptChanges();
                    if (handler != null)
                    {
                        handler(this, new SyncItemCompletedEventArgs(state, this, SyncResult.Success, 0, string.Empty, SyncCompletedType.Complete));
                    }
                    break;
                case ItemState.ModifiedChanges:
                    return CreateSyncOperation(new IQResponseEventHandler(OnResponse), handler, state);
            }
            return null;
        }

        private ItemSyncOperation CreateSyncOperation(IQResponseEventHandler responseHandler, SyncItemCompletedHandler handler, object state)
        {
            // No packet is built here; the operation receives BuildPacket as a delegate together
            // with the response and completion handlers.
            return new PacketItemSyncOperation(this, new PacketBuilder(BuildPacket), responseHandler, handler, state);
        }

        private IQPacket BuildPacket(IPacketItem item)
        {
            // Maps change state to the packet action: new to add, deleted to remove, modified to
            // update. Any other state gives no action and a null packet.
            MediaAction action = MediaAction.none;
            switch (ChangeState)
            {
                case ItemState.NewChanges:
                    action = MediaAction.@add;
                    break;
                case ItemState.DeletedChanges:
                    action = MediaAction.@remove;
                    break;
                case ItemState.ModifiedChanges:
                    action = MediaAction.update;
                    break;
            }
            if (action != MediaAction.none)
            {
                return new IQPacket(IQPacketType.@set, new CalendarQuery(action, ((ISynchDataItem<CalendarHelper>)this).Data.DisAssemble(ChangeState)));
            }
            return null;
        }

        /// <summary>
        /// 更新手机端返回的日历编号，并同步更新所属日历事件中的日历编号
        /// </summary>
        private void OnResponse(object sender, IQResponseEventArgs e)
        {
            // Only the first node of the reply is examined, since the loop breaks after one pass.
            // If that node carries both a new id and an old id, the calendar takes the new id.
            // Every event whose CalendarId equals the old id is then re-pointed, at most once per
            // event because of IsCalendarIdUpdated. Example: a reply with id 42 and oldid 7 sets
            // this calendar's id to 42 and moves events with CalendarId 7 to 42.
            if (e.State == IQResponseType.response)
            {
                CalendarResponse response = e.GetResponse<CalendarResponse>();
                if (response.items != null)
                {
                    foreach (CalendarNode node in response.items)
                    {
                        if (node.id != 0 && node.oldid != 0)
                        {
                            ((ISynchDataItem<CalendarHelper>)this).Data.id = node.id;
                            foreach (ICalendarEventItem item in (IEnumerable<ICalendarEventItem>)owner.Events)
                            {
                                CalendarEvent calendarEvent = (CalendarEvent)item;
                                if (calendarEvent.CalendarId == node.oldid)
                                {
                                    if (!calendarEvent.IsCalendarIdUpdated)
                                    {
                                        calendarEvent.CalendarId = ((ISynchDataItem<CalendarHelper>)this).Data.id;
                                        calendarEvent.IsCalendarIdUpdated = true;
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
            }
        }

        public virtual void CopyFrom(object source)
        {
            // Copies id and title from any ICalendarItem. A missing account type defaults to
            // com.android.exchange and a missing account name to a resource string; sources of
            // other types are ignored.
            ICalendarItem item = source as ICalendarItem;
            if (item != null)
            {
                Id = item.Id;
                Title = item.Title;
                AccountType = !string.IsNullOrEmpty(item.AccountType) ? item.AccountType : "com.android.exchange";
                string accountName;
                if (string.IsNullOrEmpty(item.AccountName))
                {
                    accountName = PhoneMultimediaManager.Properties.Resources.DefaultCalendarAccountName;
                }
                else
                {
                    accountName = item.AccountName;
                }
                AccountName = accountName;
            }
        }

        /// <summary>
        /// 手机端日历对象
        /// </summary>
        public class CalendarHelper : CalendarInfo
        {
            public CalendarHelper()
            { }

            /// <summary>
            /// 将日历手机端对象模型赋值给电脑端对象模型
            /// </summary>
            /// <param name="info"></param>
            public void Assemble(CalendarNode info)
            {
                this.id = info.id;
                this.title = info.calendarname;
                this.accountName = info.accountname;
                this.accountType = info.accounttype;
            }

            public CalendarNode DisAssemble(ItemState state)
            {
                CalendarNode item = new CalendarNode();

                // The id is always sent so the phone can find the calendar. Name and account
                // fields are filled only for adds and updates, so a remove packet carries the id
                // and whatever a new CalendarNode holds by default.
                item.id = this.id;

                if (state == ItemState.NewChanges || state == ItemState.ModifiedChanges)
                {
                    item.calendarname = this.title;
                    item.accountname = this.accountName;
                    // The account type sent is always com.android.exchange, whatever accountType
                    // holds.
                    item.accounttype = "com.android.exchange";
                }
                // These two copy accountname as it stands after the block above, so for a remove
                // they get the node's default value.
                item.ca__name = item.accountname;
                item.owner__account = item.accountname;

                return item;
            }
        }
    }

    /// <summary>
    /// 日历列表
    /// </summary>
    internal class CalendarList : DataItemList<CalendarItem, ICalendarItem>, ICalendarCollection, IDataItemCollection, ISynchable, ISyncVersioned, ISyncDescriptor
    {
        private CalendarInterface owner;
        private SyncState syncState;

        internal CalendarList(CalendarInterface owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Marks the list unread and empties it.
        /// </summary>
        internal void ResetState()
        {
            syncState = SyncState.NotSynch;
            ListClear();
        }

        public ISyncOperation Synchronize(SyncCompletedHandler handler, object state)
        {
            syncState = SyncState.Synching;
            // Reads calendars on their own, outside the interface's grouped read; the reply goes
            // to the same OnResponse.
            return owner.Client.Send(new IQPacket(IQPacketType.@get, new IQQuery(PhoneMultimediaManager.Properties.Resources.CalendarQueryName)), new IQResponseEventHandler(this.OnResponse), handler, state);
        }

        internal void OnResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                // A successful reply replaces the whole list. It is cleared first, each node
                // becomes an item whose changes are accepted so it is not uploaded back, and the
                // version is raised once. Any other reply keeps the old items and marks the list
                // failed.
                ListClear();
                CalendarResponse response = e.GetResponse<CalendarResponse>();
                if (response.items != null)
                {
                    foreach (CalendarNode node in response.items)
                    {
                        CalendarItem calendar = new CalendarItem(owner, node);
                        ListAdd(calendar);
                        ((ISynchDataItem<CalendarItem.CalendarHelper>)calendar).AcceptChanges();
                    }
                }
                syncState = SyncState.SynchCompleted;
                IncreaseVersion();
            }
            else
            {
                syncState = SyncState.SynchFail;
            }
        }

        public ISyncOperation Upload(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, object state)
        {
            // State becomes Uploading and returns to SynchCompleted only when the group reports
            // Success; OnUploadCompleted does not change it for other results.
            syncState = SyncState.Uploading;
            SyncOperationGroup group = new SyncOperationGroup(owner.Client, new SyncCompletedHandler(OnUploadCompleted), handler, state);
            // The changed items are gathered into an array before the group starts, and each
            // becomes one operation that reports to itemHandler.
            CalendarItem[] changes = GetChanges();
            foreach (CalendarItem calendar in changes)
            {
                group.Add(calendar.CreateSyncOperation(itemHandler, state));
            }
            group.Start();
            return group;
        }

        private void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Success)
            {
                syncState = SyncState.SynchCompleted;
            }
        }

        public ISyncOperation Upload(SyncCompletedHandler handler, object state)
        {
            return Upload(handler, null, state);
        }

        public SyncCapability Capability
        {
            get { return SyncCapability.ReadWrite; }
        }

        public SyncState SyncState
        {
            get { return syncState; }
            internal set { syncState = value; }
        }

        public SyncSupport Support
        {
            get { return SyncSupport.ReadWrite; }
        }

        public ICalendarItem AddNew()
        {
            CalendarItem calendar = new CalendarItem(owner);
            Add(calendar);
            return calendar;
        }

        public ICalendarItem FindById(int id)
        {
            // Linear scan that returns the first calendar with the given id, or null.
            foreach (ICalendarItem item in (IEnumerable<ICalendarItem>)this)
            {
                CalendarItem calendar = (CalendarItem)item;
                if (calendar.Id == id)
                {
                    return calendar;
                }
            }
            return null;
        }

        /// <summary>
        /// The explicit interface members forward to the base list, so the collection interfaces
        /// see the same items and version.
        /// </summary>
        void ICalendarCollection.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        ICalendarItem ICalendarCollection.this[int index]
        {
            get { return base[index]; }
        }

        int ISyncVersioned.SyncVersion
        {
            get { return base.Version; }
        }
    }

    /// <summary>
    /// 日历事件列表
    /// </summary>
    internal class CalendarEventList : DataItemList<CalendarEvent, ICalendarEventItem>, ICalendarEventCollection, IPagedSynchable, IDataItemCollection, ISynchable, ISyncVersioned, ISyncDescriptor
    {
        private SyncState syncState;
        private CalendarInterface owner;

        internal CalendarEventList(CalendarInterface owner)
        {
            this.owner = owner;
        }

        internal void ResetState()
        {
            syncState = SyncState.NotSynch;
            ListClear();
        }

        public ISyncOperation Synchronize(SyncCompletedHandler handler, object state)
        {
            // Uses the same default page size of 100 as CalendarInterface.
            return Synchronize(100, null, handler, state);
        }

        public ISyncOperation Synchronize(int pageSize, SyncPageInfo pageInfo, SyncCompletedHandler handler, object state)
        {
            syncState = SyncState.Synching;
            // Sends one paged get; the page info goes to the client, and each page's reply arrives
            // at OnResponse.
            return owner.Client.Send(new IQPacket(IQPacketType.@get, new IQQuery(PhoneMultimediaManager.Properties.Resources.CalendarEventQueryName, pageSize)), new IQResponseEventHandler(this.OnResponse), pageInfo, handler, state);
        }

        internal void OnResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                CalendarEventResponse response = e.GetResponse<CalendarEventResponse>();
                // The list is cleared only on the first page, so later pages append. A node that
                // fails to convert is logged and skipped without stopping the page. The read
                // counts as complete, and the version rises, only with the last page. A failed
                // reply on any page marks the list failed but keeps the items already received.
                if (response.IsFirstPage)
                {
                    ListClear();
                }
                if (response.items != null)
                {
                    foreach (CalendarEventNode node in response.items)
                    {
                        try
                        {
                            CalendarEvent calendarEvent = new CalendarEvent(owner, node);
                            ListAdd(calendarEvent);
                            ((ISynchDataItem<CalendarEvent.EventData>)calendarEvent).AcceptChanges();
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(PhoneMultimediaManager.Properties.Resources.LoadCalendarEventFailed, ex);
                        }
                    }
                }
                if (response.IsLastPage)
                {
                    syncState = SyncState.SynchCompleted;
                    IncreaseVersion();
                }
            }
            else
            {
                syncState = SyncState.SynchFail;
            }
        }

        public ISyncOperation Upload(SyncCompletedHandler handler, object state)
        {
            return Upload(handler, null, state);
        }

        public ISyncOperation Upload(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, object state)
        {
            // Works like CalendarList.Upload for events: one operation per changed event, with
            // state Uploading until the group reports Success.
            syncState = SyncState.Uploading;
            SyncOperationGroup group = new SyncOperationGroup(owner.Client, new SyncCompletedHandler(OnUploadCompleted), handler, state);
            CalendarEvent[] changes = GetChanges();
            foreach (CalendarEvent calendarEvent in changes)
            {
                group.Add(calendarEvent.CreateSyncOperation(itemHandler, state));
            }
            group.Start();
            return group;
        }

        private void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Success)
            {
                syncState = SyncState.SynchCompleted;
            }
        }

        public SyncCapability Capability
        {
            get { return SyncCapability.ReadWrite; }
        }

        public SyncState SyncState
        {
            get { return syncState; }
            internal set { syncState = value; }
        }

        public SyncSupport Support
        {
            get { return SyncSupport.ReadWrite; }
        }

        public ICalendarEventItem AddNew()
        {
            CalendarEvent calendarEvent = new CalendarEvent(owner);
            Add(calendarEvent);
            return calendarEvent;
        }

        ICalendarEventItem ICalendarEventCollection.FindById(int id)
        {
            return FindById(id);
        }

        public CalendarEvent FindById(int id)
        {
            foreach (ICalendarEventItem item in (IEnumerable<ICalendarEventItem>)this)
            {
                CalendarEvent calendarEvent = (CalendarEvent)item;
                if (calendarEvent.Id == id)
                {
                    return calendarEvent;
                }
            }
            return null;
        }

        void ICalendarEventCollection.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        ICalendarEventItem ICalendarEventCollection.this[int index]
        {
            get { return base[index]; }
        }

        /// <summary>
        /// Reports the base list version, which CalendarInterface adds to the calendar list's
        /// version.
        /// </summary>
        int ISyncVersioned.SyncVersion
        {
            get { return base.Version; }
        }
    }
}
