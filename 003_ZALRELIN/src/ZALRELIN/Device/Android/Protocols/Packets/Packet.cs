/*
 * Base for all packets, holding an id and an element name. FromXml picks the subtype by element
 * name: iq elements become IQResponsePacket parsed with GetIQResponse, message elements become
 * MsgResponsePacket parsed with MsgBody, and any other element becomes a plain Packet. Subtypes
 * extend Load and Save and call the base version first, so the id is always handled.
 */
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System.Xml;
    using System.Xml.Serialization;
    using ZALRELIN.Device.Android;
    using ZALRELIN.Device.Android.Helpers;

    /// <summary>
    /// 数据包基类
    /// </summary>
    public class Packet
    {
        string id;
        string nodeName;

        /// <summary>
        /// 初始化数据包基对象的实例
        /// </summary>
        public Packet()
        {
        }


        /// <summary>
        /// 从XML节点加载数据
        /// </summary>
        /// <param name="Node">XML节点</param>
        public static Packet FromXml(XmlElement Node)
        {
            // Only these two names get a specialised parser; any other element is loaded only for
            // its id and name.
            if (SystemUtils.EqualsString(Node.Name, Strings.GetString("iq")))
            {
                IQResponsePacket packet = new IQResponsePacket(Node, typeof(GetIQResponse));
                return packet;
            }
            if (SystemUtils.EqualsString(Node.Name, Strings.GetString("message")))
            {
                MsgResponsePacket packet = new MsgResponsePacket(Node, typeof(MsgBody));
                return packet;
            }
            else
            {
                Packet packet = new Packet();
                packet.Load(Node);
                return packet;
            }
        }
        /// <summary>
        /// 加载XML节点数据
        /// </summary>
        /// <param name="Node">XML节点</param>
        protected virtual void Load(XmlElement Node)
        {
            //加载数据
            id = Node.GetAttribute(Strings.GetString("IdNode"));

            // Kept for NodeName; subclasses that override NodeName return a fixed name instead.
            nodeName = Node.Name;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="Node">XML节点</param>
        public virtual void Save(XmlElement Node)
        {
            // Only the id is written; the element's name is set by whoever creates the node.
            Node.SetAttribute(Strings.GetString("IdNode"), id);
        }

        /// <summary>
        /// 获取或设置包的标识符
        /// </summary>
        public string Id
        {
            get { return id; }
            internal set { id = value; }
        }

        /// <summary>
        /// 获取该数据包的节点名字
        /// </summary>
        public virtual string NodeName
        {
            get { return nodeName; }
        }
    }
}
