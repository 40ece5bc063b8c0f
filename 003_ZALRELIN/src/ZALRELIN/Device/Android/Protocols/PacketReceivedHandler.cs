using System.Xml;

namespace ZALRELIN.Device.Android.Protocols
{
    /// <summary>
    /// Handles a packet the phone sent that matched the XPath it was registered for
    /// (PacketDispatcher.Register).
    /// </summary>
    public delegate void PacketReceivedHandler(object sender, XmlElement packet);
}
