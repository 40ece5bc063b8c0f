using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Each audio child element becomes one array entry; no audio elements leave items null rather
    /// than empty.
    /// </summary>
    public class AudioResponse : IQResponse
    {
        [XmlElement("audio")]
        public AudioNode[] items;
    }

    [XmlRoot("audio")]
    public class AudioNode
    {
        [XmlAttribute("id")]
        public int id;
        public string name;
        public string path;

        /// <summary>
        /// DefaultValue only tells the serializer to omit the field when writing a 0; when reading,
        /// a missing element still leaves the field at 0.
        /// </summary>
        [DefaultValue(0)]
        public long size;
        /// <summary>
        /// Unlike size, filesize has no DefaultValue, so a 0 is still written out.
        /// </summary>
        public long filesize;

        [DefaultValue(0.0d)]
        public double duration;

        [DefaultValue(0)]
        [XmlElement("addtime")]
        public long addtime;

        [DefaultValue(0)]
        public long lastmodified;

        public MediaCategoryNode album;
        public MediaCategoryNode artist;
        public MediaCategoryNode genre;

        [DefaultValue(0)]
        public int year;

        public string mimetype;
    }
}
