using A;
using System.Xml;
using System.Xml.Serialization;

// The contact it writes (ContactBase, of another version's Serialization namespace, which no
// file holds) is the contact model's XML contract: the contact writes itself (ToXml = WriteXml).
using ContactBase = A.IContactXmlItem;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Builds the contact by hand: Save writes the base packet first, then lets item add its own
    /// XML.
    /// </summary>
    class ContactXmlQuery:IQQuery
    {
        const string ContactNS = "contact";

        public MediaAction action;

        /// <summary>
        /// Marked XmlIgnore so the default serializer does not write it twice.
        /// </summary>
        [XmlIgnore]
        ContactBase item;


        public ContactXmlQuery(MediaAction action, ContactBase item)
            : base(A.IJ.I(2268))
        {
            this.action = action;
            this.item = item;       
        }

        public override void Save(XmlElement node)
        {
            base.Save(node);
            // Throws NullReferenceException when the query was built with a null item.
            item.WriteXml(node);
        }
    }
}
