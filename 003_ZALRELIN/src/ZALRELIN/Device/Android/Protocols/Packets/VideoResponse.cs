using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// XmlRoot applies only when this class is the document root; the video elements inside are
    /// named by the XmlElement below.
    /// </summary>
    [XmlRoot("video")]
    public class VideoResponse : IQResponse
    {
        [XmlElement("video")]
        public VideoNode[] items;
    }

    public class VideoNode
    {
        [XmlAttribute("id")]
        public int id;
        public string name;
        public string path;

        /// <summary>
        /// A missing duration reads as 0.0, the same as a real zero length.
        /// </summary>
        [DefaultValue(0.0d)]
        public double duration;

        [XmlElement("addtime")]
        [DefaultValue(0)]
        public long addtime;

        [DefaultValue(0)]
        public long lastmodified;

        public MediaFolderNode folder;
        /// <summary>
        /// Kept as text exactly as sent; nothing here parses it into width and height.
        /// </summary>
        public string resolution;

        [DefaultValue(0)]
        public long size;

        public string mimetype;
    }

    /// <summary>
    /// The id comes from the attribute and the name from the element text, so an element like
    /// &lt;album id="3"&gt;Foo&lt;/album&gt; gives id 3 and name Foo.
    /// </summary>
    public class MediaCategoryNode
    {
        [XmlAttribute("id")]
        public int id;

        [XmlText]
        public string name;
    }

    public class MediaFolderNode
    {
        [XmlAttribute("id")]
        public int id;

        [XmlText]
        public string name;

        // The members of the copy ImageResponse.cs held (elements there), which no file reads.
        public string path;

        public int folderCount;
        public int fileCount;
    }
}
