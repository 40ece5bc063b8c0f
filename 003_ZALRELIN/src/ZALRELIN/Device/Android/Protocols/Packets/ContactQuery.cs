/*
 * Contact request packet under IJ.I(2268). One constructor passes a page size to the base for a
 * paged read and leaves item null. The other sends a single ContactNode under the given action.
 */
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    class ContactQuery : IQQuery
    {
        const string ContactNS = "contact";

        public MediaAction action;

        [XmlElement("contact")]
        public ContactResponse.ContactNode item;




        public ContactQuery(MediaAction action, int pageSize)
            : base(A.IJ.I(2268), pageSize)
        {
            this.action = action;
        }

        public ContactQuery(MediaAction action, ContactResponse.ContactNode item)
            : base(A.IJ.I(2268))
        {
            this.action = action;
            this.item = item;
        }
    }
}
