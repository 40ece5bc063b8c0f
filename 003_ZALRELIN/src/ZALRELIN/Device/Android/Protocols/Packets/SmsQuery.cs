using System.Xml;
using System.Xml.Serialization;
using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class SmsQuery : IQQuery
    {
        /// <summary>
        /// A struct, so a thread element with an id attribute is always written, for example
        /// &lt;thread id="12"/&gt;.
        /// </summary>
        public struct ThreadNode
        {
            [XmlAttribute]
            public int id;
        }

        public string action;

        public SmsQuery.ThreadNode thread;

        /// <summary>
        /// Uses the messages namespace, not the threads one, with a fixed action string.
        /// </summary>
        public SmsQuery(int threadId)
            : base(IJ.I(7349))
        {
            this.thread.id = threadId;
            this.action = IJ.I(7356);
        }
    }

    public class MMSUpdateQuery : IQQuery
    {
        public string action;

        /// <summary>
        /// mediaid and length go out as plain elements, so zero values are still sent.
        /// </summary>
        public int mediaid;

        public long length;

        public MMSUpdateQuery(int mediaid, long length)
            : base(IJ.I(7247))
        {
            this.mediaid = mediaid;
            this.length = length;
            this.action = IJ.I(7363);
        }
    }

    public class SmsUpdateQuery : IQQuery
    {
        public MediaAction action;

        [XmlElement("sms")]
        public SmsResponse.SmsNode sms;

        public SmsUpdateQuery(MediaAction action, SmsResponse.SmsNode item)
            : base(IJ.I(7349))
        {
            this.action = action;
            this.sms = item;
        }
    }

    public class SmsBatchUpdateQuery : IQQuery
    {
        public MediaAction action;

        /// <summary>
        /// XmlElement with no name makes each entry's element name come from its runtime type; only
        /// types the serializer knows can be written.
        /// </summary>
        [XmlElement]
        public DataSubNode[] nodes;

        public SmsBatchUpdateQuery(MediaAction action, DataSubNode[] nodes)
            : base(IJ.I(7349))
        {
            this.action = action;
            this.nodes = nodes;
        }
    }

    public class SmsThreadUpdateQuery : IQQuery
    {
        public MediaAction action;

        [XmlElement("thread")]
        public SmsThreadResponse.SmsThreadNode thread;

        public SmsThreadUpdateQuery(MediaAction action, SmsThreadResponse.SmsThreadNode thread)
            : base(IJ.I(7336))
        {
            this.action = action;
            this.thread = thread;
        }

        /// <summary>
        /// Sends none as the action with a node holding only the thread id.
        /// </summary>
        public SmsThreadUpdateQuery(int threadId)
            : base(IJ.I(7336))
        {
            this.action = MediaAction.none;
            this.thread = new SmsThreadResponse.SmsThreadNode();
            this.thread.id = threadId;
        }
    }

    public class SmsThreadQuery : IQQuery
    {
        public MediaAction action;
        [XmlElement("thread")]
        public SmsThreadResponse.SmsThreadNode thread;

        /// <summary>
        /// Same shape as SmsThreadUpdateQuery, but the node is built here from the id.
        /// </summary>
        public SmsThreadQuery(MediaAction action, int threadId)
            : base(IJ.I(7336))
        {
            this.action = action;
            this.thread = new SmsThreadResponse.SmsThreadNode();
            this.thread.id = threadId;
        }
    }
}
