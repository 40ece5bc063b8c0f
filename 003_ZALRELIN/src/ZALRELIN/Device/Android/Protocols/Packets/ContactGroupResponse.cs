/*
 * Contact-group and contact-account packets. The query sends a single ContactGroupNode under a
 * MediaAction, and the two responses return arrays of groups or of accounts. ContactGroupQuery
 * passes IJ.I(2243), the same value ContactRequests.QueryContactGroups uses for its plain listing.
 */
using System.Xml.Serialization;
using System.ComponentModel;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class ContactGroupResponse : IQResponse
    {
        /// <summary>
        /// XmlElement on an array gives repeated contactgroup elements directly under the response,
        /// one per ContactGroupNode, with no wrapper element.
        /// </summary>
        [XmlElement("contactgroup")]
        public ContactGroupNode[] items;
    }

    public class ContactGroupQuery : IQQuery
    {
        const string ContactNS = "contactgroup";

        public ContactGroupQuery(MediaAction action, ContactGroupNode item)
            : base(A.IJ.I(2243))
        {
            this.action = action;
            this.item = item;
        }

        public MediaAction action;

        [XmlElement("contactgroup")]
        public ContactGroupNode item;
    }

    public class ContactGroupNode
    {
        [XmlAttribute]
        public int id;

        [XmlAttribute,DefaultValue(0)]
        public int oldid;

        public string name;

        public string note;

        public string systemid;

        public string accountname;

        public string accounttype;

        public string sourceid;

        public int version;

        public int dirty;
    }

    public class ContactAccountResponse : IQResponse
    {
        [XmlElement("account")]
        public AccountNode[] items;

        /// <summary>
        /// Each account element holds name, type and sync as child elements; sync is an int, not a
        /// bool.
        /// </summary>
        public class AccountNode
        {
            public string name;

            public string type;

            public int sync;
        }
    }

}
