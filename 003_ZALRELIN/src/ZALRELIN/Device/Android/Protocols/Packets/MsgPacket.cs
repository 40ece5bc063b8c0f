/*
 * Outgoing message packet that pairs a message type with an optional body. Save writes both into a
 * given XML element after the base Packet has written the id. NodeName always returns the message
 * element name, which is the same name Packet.FromXml uses to recognise incoming messages.
 */
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System.Xml;
    using ZALRELIN.Device.Android;
    using ZALRELIN.Device.Android.Helpers;
    using XmlSerializer = A.PMX;

    /// <summary>
    /// 消息包
    /// </summary>
    public class MsgPacket : Packet
    {
        MsgPacketType msgType;
        MsgBody body;

        /// <summary>
        /// 初始化SMS包的实例
        /// </summary>
        /// <param name="msgType">消息类别</param>
        /// <param name="body">消息体</param>
        public MsgPacket(MsgPacketType msgType, MsgBody body)
        {
            this.msgType = msgType;
            this.body = body;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="Node">XML节点</param>
        public override void Save(XmlElement Node)
        {
            base.Save(Node);   //继续保存到XML节点

            // The type is written as its enum member name, which MsgResponsePacket reads back
            // without regard to case.
            Node.SetAttribute(Strings.GetString("Msg"), msgType.ToString());

            // With a null body, only the id and type attributes are written.
            if (body != null)
            {
                //序列化SMS参数
                XmlSerializer xmlSer = new XmlSerializer();

                xmlSer.Serialize(Node, body);
            }
        }

        /// <summary>
        /// 消息内容类别：
        /// </summary>
        public MsgPacketType MsgType
        {
            get { return msgType; }
            set { msgType = value; }
        }
        /// <summary>
        /// 获取消息体
        /// </summary>
        public MsgBody Body
        {
            get { return body; }
        }

        /// <summary>
        /// 获取该数据包的节点名字
        /// </summary>
        public override string NodeName
        {
            get { return Strings.GetString("message"); }
        }
    }
}
