/*
 * Describes the XML for contact lists: each contact element maps to a ContactNode. Its plain
 * fields are child elements, and its multi-valued data (numbers, emails, addresses, groups and
 * others) sits in wrapper elements of item children. Every item type derives from DataSubNode, so
 * each single number, address or group entry carries its own id, oldid and state attributes.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class ContactResponse : IQResponse
    {

        const string ContactNS = "contact";

        [XmlElement("contact")]
        public ContactNode[] items;


        /// <summary>
        /// ContactNode also derives from DataSubNode, so a contact element has id, oldid and state
        /// attributes plus sourceid. XmlRoot("contact") names it when it is serialized on its own.
        /// </summary>
        [XmlRoot("contact")]
        public class ContactNode : DataSubNode
        {
            [XmlAttribute]
            public string sourceid;

            [DefaultValue(0)]
            public int contactid;

            /// <summary>
            /// nameid carries the same Identity marker as DataSubNode.id, and zero is its declared
            /// default.
            /// </summary>
            [Identity, DefaultValue(0)]
            public int nameid;

            [DefaultValue(0)]
            public int version;

            public string accountname;

            public string accounttype;

            public string name;

            public string familyname;

            public string givenname;

            public string middlename;

            public string prefix;

            public string suffix;

            public string phoneticfamily;

            public string phoneticmiddle;

            public string phoneticgiven;

            public string ringtone;

            public string icondata;

            public string icon;

            [DefaultValue(0)]
            public int dirty;

            [DefaultValue(0)]
            public int stared;

            /// <summary>
            /// Under XmlSerializer rules, numbers serialize as &lt;number&gt;&lt;item id=".."
            /// name=".." primary="1"&gt;value&lt;/item&gt;&lt;/number&gt;. A null array writes no
            /// number element, and an empty array writes an empty wrapper.
            /// </summary>
            [XmlArray("number"), XmlArrayItem(ElementName = "item")]
            public TextItem[] numbers;

            [XmlArray("email"), XmlArrayItem(ElementName = "item")]
            public TextItem[] emails;

            [XmlArray(ElementName = "im"), XmlArrayItem(ElementName = "item")]
            public TextItem[] ims;

            [XmlArray(ElementName = "groups"), XmlArrayItem(ElementName = "item")]
            public GroupItem[] groups;

            [XmlArray(ElementName = "address"), XmlArrayItem(ElementName = "item")]
            public AddressItem[] addresses;

            [XmlArray(ElementName = "organization"), XmlArrayItem(ElementName = "item")]
            public OrganizationItem[] organizations;

            [XmlArray(ElementName = "nickname"), XmlArrayItem(ElementName = "item")]
            public NamelessItem[] nicknames;

            [XmlArray(ElementName = "website"), XmlArrayItem(ElementName = "item")]
            public NamelessItem[] websites;

            [XmlArray(ElementName = "note"), XmlArrayItem(ElementName = "item")]
            public NamelessItem[] notes;

            [XmlArray(ElementName = "date"), XmlArrayItem(ElementName = "item")]
            public TextItem[] dates;

            [XmlArray(ElementName = "sip"), XmlArrayItem(ElementName = "item")]
            public TextItem[] sip;

        }

        public class GroupItem : DataSubNode
        {
            /// <summary>
            /// XmlText makes the group id the item's text, e.g. &lt;groups&gt;&lt;item
            /// id="5"&gt;4&lt;/item&gt;&lt;/groups&gt;.
            /// </summary>
            [XmlText]
            public int groupid;
        }

        public class AddressItem : DataSubNode
        {
            [XmlAttribute]
            public string name;

            public string address;

            public string street;

            public string city;

            public string province;

            public string country;

            public string postcode;

            public string pobox;

            public string neighborhood;
        }


        [XmlRoot("item")]
        public class NamelessItem : DataSubNode
        {
            [XmlText]
            public string value;
        }

        [XmlRoot("item")]
        public class TextItem : DataSubNode
        {
            [XmlAttribute]
            public string name;

            [XmlText]
            public string value;

            [XmlAttribute]
            public int primary;
        }

        public class OrganizationItem : DataSubNode
        {
            [XmlAttribute]
            public string name;

            public string company;

            public string title;

            public string department;

            public string jobdescription;

            public string symbol;

            public string phoneticname;

            public string officelocation;
        }
    }

    /// <summary>
    /// Base for contact items, contacts and calendar sub-nodes: id, oldid and state are written as
    /// attributes. state defaults to DataUpdateState.None, which XmlSerializer treats as the value
    /// to leave out, so an item in that state carries no state attribute.
    /// </summary>
    public class DataSubNode
    {
        [XmlAttribute, Identity]
        public int id;

        [XmlAttribute, DefaultValue(0)]
        public int oldid;

        [XmlAttribute, DefaultValue(DataUpdateState.None)]
        public DataUpdateState state;
    }


}
