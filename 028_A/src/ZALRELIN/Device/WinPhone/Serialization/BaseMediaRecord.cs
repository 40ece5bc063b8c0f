using System;
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class BaseMediaRecord : RecordBase
    {
        public string Title;
        public MediaType MediaType;
        public long Size;
        public DateTime AddedTime;
        public DateTime ModifiedTime;
        public StoreMediumType StoreMedium;
        /// <summary>
        /// Attributes are runtime state only and are never written to XML.
        /// </summary>
        [XmlIgnore]
        public ItemAttributes Attributes;
    }
}
