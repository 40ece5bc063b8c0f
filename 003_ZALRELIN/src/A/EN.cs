using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>Makes the packet of an item task when it is first asked for (GN's packet factory).</summary>
	internal delegate IQPacket EN(IKQ item);
}
