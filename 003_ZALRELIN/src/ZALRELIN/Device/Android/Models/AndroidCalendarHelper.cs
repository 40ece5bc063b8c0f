/*
 * Connects an Android device's calendar media library to the device's message and IQ store. The
 * constructor creates a CalendarStore that refers back to this helper and registers a handler for
 * inbound "calendar" messages. Those messages are parsed into a CallInMsgBody and raised again as
 * the CallIncoming event. Initialize picks one of three results by load mode: a synchronization
 * task that is already finished, a list fetch through the store, or an "eventList" IQ request. The
 * response handler for that request sets the store's SyncState, and the Updata mode reads that
 * state later.
 */
using A;
using System;
using System.Xml;
using ZALRELIN.Device.Multimedia;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android.Models
{
    class AndroidCalendarHelper : ICalendar, CalendarHelper
    {
        /// <summary>
        /// Constant code that TypeCode reports for this helper.
        /// </summary>
        private const AndroidCallFlag TypeFlag = AndroidCallFlag.Calendar;
        private AndroidDevice owner;
        private CalendarStore store;

        /// <summary>
        /// 初始化 AndroidCalendarHelper 类的新实例。
        /// </summary>
        /// <param name="owner">Android 设备对象。</param>
        public AndroidCalendarHelper(AndroidDevice owner)
        {
            this.owner = owner;
            this.store = new CalendarStore(this);
            // Inbound messages tagged "calendar" are routed to OnCallInMessage through the owner's
            // base store, the same store that sends this helper's IQ packets.
            owner.BaseStore.InMessage.AddEventHandler("calendar", new InMessageHandler(OnCallInMessage));
        }
        internal void Initialize()
        {
            this.store.Initialize();
        }

        /// <summary>
        /// Returns without raising anything when the XML element is null, the parsed body is not a
        /// CallInMsgBody, or the body has no item. Otherwise it passes on the item's number and
        /// name with the action as an int.
        /// </summary>
        private void OnCallInMessage(object obj, XmlElement ui)
        {
            if (ui == null) return;

            MsgResponsePacket response = new MsgResponsePacket(ui, typeof(CallInMsgBody));
            CallInMsgBody body = response.Body as CallInMsgBody;
            if (body != null)
            {
                if (body.item != null)
                {
                    string number = body.item.number;
                    string name = body.item.name;
                    this.OnCallInMessage(new AndroidCallIncomingEventArgs(number, name, (int)body.action));
                }
            }
        }

        private void OnCallInMessage(AndroidCallIncomingEventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot cause a null reference.
            AndroidCallIncomingEventHandler calIncId = this.CallIncoming;
            if (calIncId != null) calIncId(this, e);
        }

        public MediaLibraryAction GetCalendarEvents(SyncCompletedHandler callback, object UserState)
        {
            return this.owner.BaseStore.MediaAction(
                    new IQPacket(IQPacketType.set, new MediaIQQuery("eventList", MediaAction.remove)),
                    new IQResponseEventHandler(this.OnGetCalendarEvents), callback, UserState);
        }

        /// <summary>
        /// A successful response empties the store's list and sets CompletedList, so the next
        /// Updata initialize returns a finished task and does not fetch again. Any other response
        /// state sets NotChange.
        /// </summary>
        private void OnGetCalendarEvents(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                this.store.ListClear();
                this.store.SyncState = StoreState.CompletedList;
            }
            else
            {
                this.store.SyncState = StoreState.NotChange;
            }
        }

        /// <summary>
        /// 打开或初始化数据。
        /// </summary>
        /// <param name="loadmode">加载模式。</param>
        /// <param name="callback">当同步完成时的回调事件。</param>
        /// <param name="UserState">用户自定义数据。</param>
        /// <returns>操作类。</returns>
        public MediaLibraryAction Initialize(SyncMediaInitializeMode loadmode, SyncCompletedHandler callback, object UserState)
        {
            // For example, Server returns a finished task at once. Updata returns a finished task
            // when the store is CompletedList and otherwise asks the store for its media list.
            // SyncServerByUpdate sends the eventList request. Any other value throws.
            switch (loadmode)
            {
                case SyncMediaInitializeMode.Server:
                    return new MediaSynchronizationTask(true, callback, UserState);
                case SyncMediaInitializeMode.Updata:
                    if (this.store.SyncState == StoreState.CompletedList)
                    {
                        return new MediaSynchronizationTask(true, callback, UserState);
                    }
                    else
                    {
                        return this.store.GetMediaList(callback, UserState);
                    }
                case SyncMediaInitializeMode.SyncServerByUpdate: return this.GetCalendarEvents(callback, UserState);
                default: throw new ArgumentOutOfRangeException("Unknown Mode");
            }
        }

        /// <summary>
        /// 清空这类媒体库的数据。
        /// </summary>
        /// <param name="loadmode">加载模式。</param>
        /// <param name="callback">当同步完成时的回调事件。</param>
        /// <param name="UserState">用户自定义数据。</param>
        /// <returns>完成的操作类。</returns>
        public MediaLibraryAction Clear(SyncMediaInitializeMode loadmode, SyncCompletedHandler callback, object UserState)
        {
            return null;
        }

        /// <summary>
        /// 获取日历管理器所属的设备对象。
        /// </summary>
        public AndroidDevice Parent
        {
            get
            {
                return this.owner;
            }
        }

        /// <summary>
        /// 获取媒体的仓库。
        /// </summary>
        public MediaStore MediaStore
        {
            // Exposes the device's base store, the same object used for message registration, IQ
            // sends and HangUp.
            get { return this.owner.BaseStore; }
        }

        /// <summary>
        /// 获取日历数据的仓库。
        /// </summary>
        public ICalendarStore BaseStore
        {
            get { return this.store; }
        }

        /// <summary>
        /// 获取日历管理器的类型。
        /// </summary>
        public AndroidCallFlag TypeCode
        {
            get { return AndroidCalendarHelper.TypeFlag; }
        }

        /// <summary>
        /// 拒绝接听当前来电。
        /// </summary>
        /// <param name="callback">完成接听后的回调函数。</param>
        /// <returns>同步的事件包。</returns>
        public MediaLibraryAction HangUp(SyncCompletedHandler callback)
        {
            return this.owner.BaseStore.MediaAction(IQPacketType.set, new CallQuery(MediaAction.hangup), callback, null);
        }

        /// <summary>
        /// 当收到来电短信时发生。
        /// </summary>
        public event AndroidCallIncomingEventHandler CallIncoming;
    }
}
