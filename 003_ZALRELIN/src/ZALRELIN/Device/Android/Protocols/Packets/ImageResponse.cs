using System.Xml.Serialization;
using System.ComponentModel;

using A;
using ZALRELIN.Device.Android.Serialization;

namespace ZALRELIN.Device.Android.Protocols.Packets
{
    /// <summary>
    /// Image list reply; the "image" elements sit directly under the reply.
    /// </summary>
    public class ImageResponse : IQResponse
    {
        [XmlElement("image")]
        public ImageNode[] items;

    }

    /// <summary>
    /// XmlRoot applies only when a node is serialized by itself; inside a packet the XmlElement
    /// name on the field is used.
    /// </summary>
    [XmlRoot("image")]
    public class ImageNode
    {

        [XmlAttribute("id")]
        public int id;

        public string path;

        public string name;

        /// <summary>
        /// Zero size and zero times are left out of the XML.
        /// </summary>
        [DefaultValue(0)]
        public long size;

        public MediaFolderNode folder;

        public ImageOrientation orientation;

        /// <summary>
        /// storeMedia stays on this side only and is never written to the XML.
        /// </summary>
        [XmlIgnore]
        public QNP storeMedia;

        [XmlElement("addtime"), DefaultValue(0)]
        public long addtime;

        [DefaultValue(0)]
        public long lastmodified;

        public string mimetype;
    }

    #region VideoResponse AudioResponse

    /// <summary>
    /// Like ImageNode, but with a duration and a thumbnail in place of an orientation.
    /// </summary>
    [XmlRoot("video")]
    public class VideoNode
    {

        [XmlAttribute("id")]
        public int id;

        public string path;
        public string name;

        [DefaultValue(0)]
        public long duration;
        [DefaultValue(0)]
        public long size;

        public MediaFolderNode folder;

        public string thumbnail;

        [XmlElement("addtime"), DefaultValue(0)]
        public long addtime;

        [DefaultValue(0)]
        public long lastmodified;

        public string mimetype;
    }

    /// <summary>
    /// 文件夹
    /// </summary>
    public class MediaFolderNode
    {
        public int id;
        public string path;
        public string name;

        public int folderCount;
        public int fileCount;
    }

    /// <summary>
    /// Like VideoNode, with title, artist and album added and no thumbnail.
    /// </summary>
    [XmlRoot("audio")]
    public class AudioNode
    {
        [XmlAttribute("id")]
        public int id;

        public string title;
        public string path;
        public string name;
        [DefaultValue(0)]
        public long duration;
        [DefaultValue(0)]
        public long size;

        public MediaFolderNode folder;
        public string artist;
        public string album;

        [XmlElement("addtime"), DefaultValue(0)]
        public long addtime;

        [DefaultValue(0)]
        public long lastmodified;

        public string mimetype;

    }

    #endregion
}
