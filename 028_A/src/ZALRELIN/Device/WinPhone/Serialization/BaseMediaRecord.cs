/*
 * Common fields of media records. Attributes carries [XmlIgnore], so XmlSerializer leaves it out
 * of the XML in both directions.
 */
using System;
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class BaseMediaRecord : A.NKQ
    {
        public string Title;
        public MediaType MediaType;
        public long Size;
        public DateTime AddedTime;
        public DateTime ModifiedTime;
        public A.QNP StoreMedium;
        [XmlIgnore]
        public A.BNP Attributes;
    }
}
