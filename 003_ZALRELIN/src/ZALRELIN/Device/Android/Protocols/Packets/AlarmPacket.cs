namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System.Xml.Serialization;
    using ZALRELIN.Device.Android;

    /// <summary>
    /// 闹钟包
    /// </summary>
    [XmlRoot("alarm")]
    public class AlarmPacket
    {
        /// <summary>
        /// 闹钟编号
        /// </summary>
        public int id;
        /// <summary>
        /// 闹钟时间
        /// </summary>
        public long time;
        /// <summary>
        /// 闹钟启用
        /// </summary>
        public bool enable;
        /// <summary>
        /// vibrate (获取或设置) 是否振动
        /// </summary>
        public bool vibrate;
        /// <summary>
        /// label (获取或设置) 标签
        /// </summary>
        public string label;
        /// <summary>
        /// repeat (获取或设置) 重复
        /// </summary>
        public AlarmRepeatType repeat;
    }
}
