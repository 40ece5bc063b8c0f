namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// 消息主体
    /// </summary>
    [XmlRoot("body")]
    public class MsgBody
    {
        /// <summary>
        /// 获取或设置命令空间
        /// </summary>
        [XmlAttribute]
        public string ns;

        /// <summary>
        /// 获取或设置来源
        /// </summary>
        [XmlAttribute]
        public string from;
        /// <summary>
        /// 获取或设置目的
        /// </summary>
        [XmlAttribute]
        public string to;

        /// <summary>
        /// The element's text content, next to the attributes above.
        /// </summary>
        [XmlText]
        public string Text;
    }
}
