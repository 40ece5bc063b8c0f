/*
 * Field shapes for folder records. Attributes carries [XmlIgnore], so XmlSerializer neither writes
 * nor reads it.
 */
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class BaseFolderRecord : A.NKQ
    {
        public string Title;
        public A.HNP Category;
        [XmlIgnore]
        public A.BNP Attributes;
    }

    internal class MediaFolderRecord : BaseFolderRecord
    {
        public long Id;
        public string Path;
    }
}
