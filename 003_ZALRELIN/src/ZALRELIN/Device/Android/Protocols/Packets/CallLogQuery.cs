/*
 * Two call packets. CalllogQuery sends one CallLogNode under a MediaAction with IJ.I(2105), the
 * same value as the paged call-log listing in PacketRequests. CallQuery carries only an action,
 * with IJ.I(7229).
 */
using System.Xml.Serialization;
using System.Xml;

using A;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class CalllogQuery : IQQuery
    {
        public MediaAction action;

        [XmlElement("calllog")]
        public CallLogNode item;

        public CalllogQuery(MediaAction action,CallLogNode node)
            : base(IJ.I(2105))
        {
            this.action = action;
            this.item = node;
        }
    }

    public class CallQuery : IQQuery
    {
        public MediaAction action;

        public CallQuery(MediaAction action)
            : base(IJ.I(7229))
        {
            this.action = action;
        }
    }
}
