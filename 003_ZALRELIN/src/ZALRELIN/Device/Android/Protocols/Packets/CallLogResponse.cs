/*
 * Call-log list response: each calllog element maps to one CallLogNode, with no wrapper element.
 */
using System.Xml.Serialization;
using System.ComponentModel;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class CallLogResponse : IQResponse
    {
        [XmlElement("calllog")]
        public CallLogNode[] items;
    }

    public class CallLogNode
    {
        [XmlAttribute]
        public int id;

        /// <summary>
        /// DefaultValue(0) on oldid and contactid is the value XmlSerializer treats as default and
        /// leaves out when writing.
        /// </summary>
        [XmlAttribute,DefaultValue(0)]
        public int oldid;

        public string name;

        public string number;

        public long duration;

        public long time;

        public CallLogType type;

        [DefaultValue(0)]
        public int contactid; 
    }
}
