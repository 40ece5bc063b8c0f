/*
 * Message body for an incoming call: a CallInAction plus a calllog element that holds only the
 * caller's number and name.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Web;
using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class CallInMsgBody : MsgBody
    {
        public CallInAction action;

        [XmlElement("calllog")]
        public CalllogNode item;

        public class  CalllogNode
        {
            public string number;
            public string name;
    
        }
    }
}
