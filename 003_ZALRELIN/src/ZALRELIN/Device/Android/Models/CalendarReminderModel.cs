/*
 * Edit model for one reminder offset in minutes, stored as ReminderID and Minutes in PropertyID. A
 * new reminder gets a random temporary id, while one read from a node copies its id and minutes.
 * GetPacketItem builds the node for the server by SyncState: an addition sends state Add with
 * minutes, an update sends minutes with no state, and a deletion sends state Remove with only the
 * id. CalendarEventEditorModel turns the minutes in these nodes into alert times before the
 * event's Begin.
 */
using A;
using System;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device.Calendar;

namespace ZALRELIN.Device.Android.Models
{
    /// <summary>
    /// 日历提醒时间编辑模型。
    /// </summary>
    class CalendarReminderModel : DataModel<CalendarReminderModel.PropertyID>, CalendarReminder, IIQNodeObject, DataContainer
    {
        /// <summary>
        /// 初始化 CalendarReminderModel 类的新实例。
        /// </summary>
        /// <param name="Minutes">分钟间隔。</param>
        public CalendarReminderModel(long Minutes)
        {
            // Same Guid-seeded random temporary id as the attendee model, in the range 0 to
            // Int32.MaxValue - 1.
            this.Source.ReminderID = new Random(Guid.NewGuid().GetHashCode()).Next();
            this.Source.Minutes = Minutes;
        }

        /// <summary>
        /// 初始化 CalendarReminderModel 类的新实例。
        /// </summary>
        /// <param name="node"></param>
        public CalendarReminderModel(CalendarReminderNode node)
        {
            this.Source.SetChanged(node);
        }

        /// <summary>
        /// 获取 一组值，这些值描述了执行数据更改后发送到服务器的 MediaCalendarAttendeeNode 的版本。
        /// </summary>
        /// <returns>IQ节点对象。</returns>
        public CalendarReminderNode GetPacketItem()
        {
            CalendarReminderNode i = new CalendarReminderNode();
            i.id = this.ModelID;
            // Any state other than the three handled ones gives a node with only the id.
            switch (this.SyncState)
            {
                case ModelState.Adding:
                    i.state = DataUpdateState.Add;
                    i.minutes = this.Minutes;
                    break;
                case ModelState.Updating:
                    i.minutes = this.Minutes;
                    break;
                case ModelState.Deleting: i.state = DataUpdateState.Remove; break;
            }
            return i;
        }

        /// <summary>
        /// 获取 提醒时间编辑模型在数据库中的ID。
        /// </summary>
        public int ModelID
        {
            // ReminderList.FindReminder matches against this value.
            get
            {
                return this.Source.ReminderID;
            }
        }

        /// <summary>
        /// 获取或设置提前的时间，单位为分钟。
        /// </summary>
        public long Minutes
        {
            get
            {
                return this.Source.Minutes;
            }
            set
            {
                this.Source.Minutes = value;
            }
        }

        /// <summary>
        /// 提醒时间编辑器的属性。
        /// </summary>
        public new class PropertyID : NotifyPropertyChanged
        {
            /// <summary>
            /// ReminderID doubles as ModelID. Minutes is the offset before the event's start.
            /// </summary>
            public int ReminderID;
            public long Minutes;

            /// <summary>
            /// 初始化 <see cref="PropertyID"/> 类的新实例。
            /// </summary>
            public PropertyID()
                : base()
            {
            }

            /// <summary>
            /// 从网络中读取提醒时间。
            /// </summary>
            /// <param name="node">提醒节点。</param>
            public void SetChanged(CalendarReminderNode node)
            {
                // Replaces both fields with the node's values.
                this.ReminderID = node.id;
                this.Minutes = node.minutes;
            }
        }
    }
}
