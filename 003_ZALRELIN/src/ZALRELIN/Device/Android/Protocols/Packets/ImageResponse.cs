using System.Xml.Serialization;
using System.ComponentModel;

using A;
// The serializer is 023's PMX, through the IQ packet as for the built packets (the namespace
// ZALRELIN.Device.Android.Serialization this file imported is in no file).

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

    // VideoNode, MediaFolderNode and AudioNode, which this file repeated in another shape, are
    // built once: VideoNode in VideoResponse.cs, AudioNode in AudioResponse.cs (the shapes the
    // video and music services read), MediaFolderNode in VideoResponse.cs with this copy's
    // members (path, folderCount, fileCount) added.
}
