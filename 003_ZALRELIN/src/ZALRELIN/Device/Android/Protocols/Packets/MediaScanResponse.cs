using System.Xml;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    public class MediaScanResponse : IQResponse
    {
        /// <summary>
        /// A single result, not an array; a response with no mediascanner element leaves this null.
        /// </summary>
        public MediaScanResponse.MediaNode mediascanner;
        public class MediaNode
        {
            /// <summary>
            /// None of these fields has DefaultValue, so zeros and empty values are serialized as
            /// they are.
            /// </summary>
            public int id;
            public string name;
            public string path;
            public string mediatype;
            public long size;

            [XmlElement("addtime")]
            public long addtime;
            public long lastmodified;
            public double duration;
            public string resolution;
            public int year;

            public MediaCategoryNode album;
            public MediaCategoryNode artist;
            public MediaCategoryNode genre;
        }
    }
}
