using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class BaseFolderRecord : RecordBase
    {
        public string Title;
        public FolderCategory Category;
        /// <summary>
        /// Attributes are runtime state only and are never written to XML.
        /// </summary>
        [XmlIgnore]
        public ItemAttributes Attributes;
    }

    internal class MediaFolderRecord : BaseFolderRecord
    {
        /// <summary>
        /// Path locates the folder on the device.
        /// </summary>
        public long Id;
        public string Path;
    }
}
