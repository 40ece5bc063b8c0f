namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System.Xml;
    using System.Xml.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// 日历命名空间
    /// </summary>
    public class CalendarResponse : IQResponse
    {
        /// <summary>
        /// 获取或设置日历信息列表
        /// </summary>
        [XmlElement("calendar")]
        public CalendarNode[] items;
    }

    /// <summary>
    /// 表示日历信息节点
    /// </summary>
    public class CalendarNode
    {
        /// <summary>
        /// 获取或设置编号
        /// </summary>
        [XmlAttribute]
        public int id;
        /// <summary>
        /// Left out of the XML while it is 0.
        /// </summary>
        [DefaultValue(0)]
        [XmlAttribute]
        public int oldid;
        /// <summary>
        /// 名称
        /// </summary>
        public string calendarname;
        /// <summary>
        /// 账户名称
        /// </summary>
        public string accountname;
        /// <summary>
        /// 账户类型
        /// </summary>
        public string accounttype;
        /// <summary>
        /// 获取或设置日历的名称
        /// </summary>
        public string ca__name;
        /// <summary>
        /// 明指定的帐户的所有者 
        /// </summary>
        public string owner__account;
        /// <summary>
        /// visible
        /// </summary>
        public string visible = Strings.GetString("defaultvisible");
        /// <summary>
        /// calendar_access_level
        /// </summary>
        public string calendar__access__level = Strings.GetString("defaultcalendar_access_level");
        /// <summary>
        /// can_modify_timezone
        /// </summary>
        public string can__modify__timezone = Strings.GetString("defaultvisible");
        /// <summary>
        /// can_organizer_respond
        /// </summary>
        public string can__organizer__respond = Strings.GetString("defaultvisible"); 
        /// <summary>
        /// sync_events
        /// </summary>
        public string sync__events=Strings.GetString("defaultvisible"); 
    }

    /// <summary>
    /// 表示日历信息请求
    /// </summary>
    public class CalendarQuery : IQQuery
    {
        /// <summary>
        /// action
        /// </summary>
        public MediaAction action;
        /// <summary>
        /// calendar
        /// </summary>
        [XmlElement("calendar")]
        public CalendarNode item;
        /// <summary>
        /// 初始化日历信息查询的实例
        /// </summary>
        /// <param name="action">服务端动作类型</param>
        /// <param name="node">描述</param>
        public CalendarQuery(MediaAction action, CalendarNode node)
            : base(Strings.GetString("calendar_namespace"))
        {
            // The node is sent as-is. A null node writes no calendar element.
            this.action = action;
            item = node;
        }
    }

    /// <summary>
    /// 表示日历事件信息请求
    /// </summary>
    public class CalendarEventQuery : IQQuery
    {
        /// <summary>
        /// action
        /// </summary>
        public MediaAction action;
        /// <summary>
        /// event
        /// </summary>
        [XmlElement("event")]
        public CalendarEventNode item;
        /// <summary>
        /// 初始化日历事件信息查询的实例
        /// </summary>
        /// <param name="action">服务端动作类型</param>
        /// <param name="node">描述</param>
        public CalendarEventQuery(MediaAction action, CalendarEventNode node)
            : base(Strings.GetString("event_namespace"))
        {
            // The node is sent as-is. A null node writes no event element.
            this.action = action;
            item = node;
        }
    }

    /// <summary>
    /// 日历事件信息响应
    /// </summary>
    public class CalendarEventResponse : IQResponse
    {
        /// <summary>
        /// event
        /// </summary>
        [XmlElement("event")]
        public CalendarEventNode[] items;
    }
}
