/*
 * Parses a received message element in two steps. The base class first reads the id and element
 * name, then the Msg attribute picks the message type. A notify message has its body child
 * deserialized into the body type given at construction. An error message has its error child read
 * into a code and a text. bodyType must be set before Load runs, which the XML constructor does.
 */
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System;
    using System.Xml;
    using ZALRELIN.Device.Android;
    using ZALRELIN.Device.Android.Helpers;
    using XmlSerializer = A.PMX;

    /// <summary>
    /// 表示Msg响应
    /// </summary>
    public class MsgResponsePacket : Packet
    {
        MsgResponseType msgType;
        MsgBody body;
        Type bodyType;
        int errorCode;
        string errorText;


        /// <summary>
        /// 初始化Msg响应包实例
        /// </summary>
        /// <param name="msgType">Msg响应类型</param>
        public MsgResponsePacket(MsgResponseType msgType)
        {
            // This constructor loads nothing, so Id, Body and the error fields keep their default
            // values.
            this.msgType = msgType;
        }
        /// <summary>
        /// 初始化Msg响应包实例
        /// </summary>
        public MsgResponsePacket(XmlElement Node, Type bodyType)
        {
            // Assigned before Load, which reads it when deserializing a notify body.
            this.bodyType = bodyType;
            this.Load(Node);
        }

        /// <summary>
        /// 加载XML节点数据
        /// </summary>
        /// <param name="Node">XML节点</param>
        protected override void Load(XmlElement Node)
        {
            base.Load(Node);   //继续加载包数据

            string value = Node.GetAttribute(Strings.GetString("Msg"));
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    // Parsing ignores case; a value that Enum.Parse rejects makes the message an
                    // error, just as a missing attribute does below.
                    msgType = (MsgResponseType)Enum.Parse(typeof(MsgResponseType), value, true);
                }
                catch (Exception)
                {
                    msgType = MsgResponseType.error;
                }
            }
            else
            {
                msgType = MsgResponseType.error;
            }

            switch (msgType)
            {
                case MsgResponseType.notify:
                    // A notify message without a body child keeps a null Body.
                    XmlElement element = SystemUtils.SelectSingleNode(Node, Strings.GetString("body")) as XmlElement;
                    if (element != null)
                    {
                        XmlSerializer xmlSer = new XmlSerializer();
                        // The as-cast leaves body null when the result is not a MsgBody.
                        this.body = xmlSer.Deserialize(element, bodyType) as MsgBody;
                    }
                    break;
                case MsgResponseType.error:
                    XmlElement err = SystemUtils.SelectSingleNode(Node, Strings.GetString("error")) as XmlElement;
                    if (err != null)
                    {
                        // The code attribute is read with 0 as its default, and the error
                        // element's inner text becomes the description.
                        errorCode = SystemUtils.ToInt32(SystemUtils.GetAttribute(err, Strings.GetString("code")), 0);
                        errorText = err.InnerText;
                    }
                    // Other message types load neither a body nor error fields.
                    break;
            }
        }

        /// <summary>
        /// 获取Msg响应类型
        /// </summary>
        public MsgResponseType MsgType
        {
            get { return msgType; }
        }
        /// <summary>
        /// 获取主体
        /// </summary>
        public MsgBody Body
        {
            get { return body; }
        }

        /// <summary>
        /// 获取错误代码
        /// </summary>
        public int ErrorCode
        {
            get { return errorCode; }
        }
        /// <summary>
        /// 获取错误描述
        /// </summary>
        public string ErrorText
        {
            get { return errorText; }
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
