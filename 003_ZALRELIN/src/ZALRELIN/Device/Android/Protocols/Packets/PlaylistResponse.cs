using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class PlaylistResponse : IQResponse
    {
        [XmlElement("playlist")]
        public PlaylistNode[] items;

        public class PlaylistNode
        {
            [XmlAttribute]
            public int id;

            /// <summary>
            /// DefaultValue(0) means an oldid of 0 is left out when writing, so only a nonzero
            /// value goes on the wire.
            /// </summary>
            [XmlAttribute, DefaultValue(0)]
            public int oldid;

            public string name;

            /// <summary>
            /// Written as a members element wrapping one item element per entry; a null array
            /// leaves out the wrapper entirely.
            /// </summary>
            [XmlArrayItem(ElementName = "item")]
            public PlaylistItemNode[] members;
        }
    }

    public class PlaylistItemNode : DataSubNode
    {
        /// <summary>
        /// Members keep their place through this attribute, not through their position in the
        /// array.
        /// </summary>
        [XmlAttribute()]
        public int order;

        /// <summary>
        /// The media id is the element text, for example &lt;item order="2"&gt;15&lt;/item&gt;.
        /// </summary>
        [XmlText]
        public int mediaid;
    }
}
