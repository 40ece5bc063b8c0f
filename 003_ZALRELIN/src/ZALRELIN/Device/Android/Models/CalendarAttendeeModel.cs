/*
 * Edit model for one calendar attendee. It keeps the id, name and email in a PropertyID source
 * object and builds the CalendarAttendeeNode sent to the server. An attendee created locally gets
 * a random id, while one read from the network copies all three fields from its node.
 * GetPacketItem shapes the node by SyncState: an addition carries state Add with name and email,
 * an update carries name and email with no state set, and a deletion carries state Remove with
 * only the id.
 */
using A;
using System;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device.Calendar;

namespace ZALRELIN.Device.Android.Models
{
    /// <summary>
    /// 日历参会者编辑模型。
    /// </summary>
    class CalendarAttendeeModel : DataModel<CalendarAttendeeModel.PropertyID>, CalendarAttendee, IIQNodeObject, DataContainer
    {
        /// <summary>
        /// 初始化 CalendarAttendeeModel 类的新实例。
        /// </summary>
        /// <param name="Name">名称。</param>
        /// <param name="EMail">电子邮件地址。</param>
        public CalendarAttendeeModel(string Name, string EMail)
        {
            // The Random is seeded from a fresh Guid's hash, so models created in quick succession
            // do not share a time-based seed. Next() yields 0 up to Int32.MaxValue - 1. The value
            // is a temporary id that CalendarEventEditorModel later swaps for the server's id
            // through oldid.
            this.Source.ModelID = new Random(Guid.NewGuid().GetHashCode()).Next();
            this.Source.name = Name;
            this.Source.email = EMail;
        }

        /// <summary>
        /// 初始化 CalendarAttendeeModel 类的新实例。
        /// </summary>
        /// <param name="attendee"></param>
        public CalendarAttendeeModel(CalendarAttendeeNode attendee)
        {
            // Copies id, name and email from the received node.
            this.Source.SetChanged(attendee);
        }

        /// <summary>
        /// 获取 一组值，这些值描述了执行数据更改后发送到服务器的 MediaCalendarAttendeeNode 的版本。
        /// </summary>
        /// <returns>IQ节点对象。</returns>
        public CalendarAttendeeNode GetPacketItem()
        {
            // The id is always set. Any state other than the three handled ones gives a node with
            // only the id.
            CalendarAttendeeNode i = new CalendarAttendeeNode();
            i.id = this.ModelID;
            switch (this.SyncState)
            {
                case ModelState.Adding:
                    i.state = DataUpdateState.Add;
                    i.name = this.Name;
                    i.email = this.Email;
                    break;
                case ModelState.Updating:
                    i.name = this.Name;
                    i.email = this.Email;
                    break;
                case ModelState.Deleting: i.state = DataUpdateState.Remove; break;
            }
            return i;
        }

        /// <summary>
        /// 获取 参会者在数据库的编辑ID。
        /// </summary>
        public int ModelID
        {
            get
            {
                return this.Source.ModelID;
            }
        }

        /// <summary>
        /// 获取或设置参会者的名称。
        /// </summary>
        public string Name
        {
            get
            {
                return this.Source.name;
            }
            set
            {
                // The setter writes the source field directly.
                this.Source.name = value;
            }
        }

        /// <summary>
        /// 获取或设置参会者的电子邮件地址。
        /// </summary>
        public string Email
        {
            get
            {
                return this.Source.email;
            }
            set
            {
                this.Source.email = value;
            }
        }

        /// <summary>
        /// 参会者编辑器的属性。
        /// </summary>
        public new class PropertyID : NotifyPropertyChanged
        {
            /// <summary>
            /// ModelID is overwritten from outside by CalendarEventEditorModel when a server
            /// response maps an old id to a new one.
            /// </summary>
            public int ModelID;
            public string name;
            public string email;

            /// <summary>
            /// 初始化 <see cref="PropertyID"/> 类的新实例。
            /// </summary>
            public PropertyID()
                : base()
            {
            }

            /// <summary>
            /// 从网络中读取参会者属性。
            /// </summary>
            /// <param name="attendee">参会者对象。</param>
            public void SetChanged(CalendarAttendeeNode attendee)
            {
                // Replaces all three fields with the node's values.
                this.ModelID = attendee.id;
                this.name = attendee.name;
                this.email = attendee.email;
            }
        }
    }
}
