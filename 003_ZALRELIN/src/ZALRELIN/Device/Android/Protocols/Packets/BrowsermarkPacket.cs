/*
 * Holds one browser bookmark read from or written to a browsermark XML element, with each public
 * field mapped by its own name.
 */
namespace ZALRELIN.Device.Android.Protocols.Packets
{
    using System.Xml.Serialization;
    using ZALRELIN.Device.Android;

    /// <summary>
    /// 浏览器书签
    /// </summary>
    [XmlRoot("browsermark")]
    public class BrowsermarkPacket
    {
        public int id;
        public string name;
        public string location;
        public int visitnumber;
        public double lastvisit;
        public double creation;
    }
}
