using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class SmsResponse : IQResponse
    {
        [XmlElement("sms")]
        public SmsResponse.SmsNode[] items;

        public SmsAction action;

        [XmlRoot("sms")]
        public class SmsNode : DataSubNode
        {
            [XmlElement("number")]
            public string number;
            [DefaultValue(0)]
            public int contactid;
            public string name;
            [DefaultValue(0)]
            public int threadid;
            [DefaultValue(0)]
            public long time;
            public string content;
            /// <summary>
            /// smstype is never serialized; only type goes on the wire, and it is left out when it
            /// is None.
            /// </summary>
            [XmlIgnore]
            public LTP smstype;
            [DefaultValue(PacketSmsSendState.None)]
            public PacketSmsSendState type;
            [DefaultValue(0)]
            public int read;
            [DefaultValue(0)]
            public int locked;
            public string subject;
            public SmsResponse.pdu pdu;
            public SmsResponse.part[] parts;
        }

        public class part
        {
            /// <summary>
            /// chset is set in the constructor, so a part carries that charset unless the XML or
            /// caller replaces it.
            /// </summary>
            public part()
            {
                this.chset = IJ.I(7423);
            }

            [DefaultValue(0)]
            public int id;

            [DefaultValue(0)]
            public int mid;

            /// <summary>
            /// The backing field is rewritten on every get, so any value it held before is lost.
            /// </summary>
            [DefaultValue(0)]
            private int _seq;

            /// <summary>
            /// A read-only value worked out from ct: -1 when ct matches the compared content type,
            /// ignoring case and surrounding spaces, otherwise 0. A null ct throws here. Having no
            /// setter, it is never read from XML.
            /// </summary>
            [DefaultValue(0)]
            public int seq
            {
                get
                {
                    if (string.Equals(this.ct.Trim(), IJ.I(7390), StringComparison.OrdinalIgnoreCase))
                    {
                        _seq = -1;
                    }
                    else
                    {
                        _seq = 0;
                    }
                    return _seq;
                }
            }
            public string ct;
            public string name;
            public string chset;
            public string cd;
            public string fn;
            public string cid;
            public string cl;
            public string ctt_s;
            public string ctt_t;
            public string data;
            public string text;

        }

        public class pdu
        {
            /// <summary>
            /// New pdus start with fixed header strings and 129 for pri, rr and d__rpt; the XML or
            /// caller overwrites them as needed.
            /// </summary>
            public pdu()
            {
                this.ct_t = IJ.I(7430);
                this.m__cls = IJ.I(7505);
                this.m__type = IJ.I(7522);
                this.v = IJ.I(7529);
                pri = 129;
                rr = 129;
                d__rpt = 129;
                sub_cs = 0;
                seen = 0;
                m__size = 0;
            }

            public string ct_t;
            public string sub;
            public int sub_cs;
            /// <summary>
            /// An exp of int.MaxValue is left out when writing; the constructor never sets exp, so
            /// it starts at 0 and is written.
            /// </summary>
            [DefaultValue(int.MaxValue)]
            public int exp;
            public string m__cls;
            public string m__type;
            public string v;
            public int m__size;
            public int pri;
            public int rr;
            public int d__rpt;
            public int seen;
        }
    }


    public class SmsThreadResponse : IQResponse
    {
        [XmlElement("thread")]
        public SmsThreadResponse.SmsThreadNode[] items;

        [XmlRoot("thread")]
        public class SmsThreadNode : DataSubNode
        {
            [DefaultValue(0)]
            public int msgcount;
            [DefaultValue(0)]
            public int unreadcount;
            public string snippet;
            [DefaultValue(0)]
            public long time;
            /// <summary>
            /// One string from the number element; the field is plural, but only one element is
            /// bound.
            /// </summary>
            [XmlElement("number")]
            public string numbers;
            [DefaultValue(0)]
            public int read;
        }
    }

    public class SmsBatchResponse : IQResponse
    {
        /// <summary>
        /// One response can carry both threads and messages; either array is null when no such
        /// elements come.
        /// </summary>
        [XmlElement("thread")]
        public SmsThreadResponse.SmsThreadNode[] thread;

        [XmlElement("sms")]
        public SmsResponse.SmsNode[] sms;
    }

    public class SmsMsgBody : MsgBody
    {
        public struct SmsNode
        {
            public struct ContentNode
            {
                [XmlText]
                public string value;
            }

            public SmsMsgBody.SmsNode.ContentNode content;
        }

        public SmsMsgBody.SmsNode sms;

        /// <summary>
        /// ns is set here, not through a base constructor, and to is the recipient string; content
        /// becomes the text of sms/content.
        /// </summary>
        public SmsMsgBody(string to, string content)
        {
            this.ns = IJ.I(7349);
            this.to = to;
            this.sms.content.value = content;
        }
    }

    public class ReceiveSmsMsgBody : MsgBody
    {
        public SmsResponse.SmsNode sms;
    }
}
