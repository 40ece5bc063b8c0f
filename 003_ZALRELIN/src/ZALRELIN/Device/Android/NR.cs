using System.Xml;

namespace ZALRELIN.Device.Android
{
	/// <summary>A packet the connection received (Connection.PacketReceived).</summary>
	internal delegate void NR(object sender, XmlElement packet);
}
