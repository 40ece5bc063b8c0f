using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>The reply handler that a request passes when it takes none (KZ.I, null).</summary>
	internal static class KZ
	{
		internal static readonly IQResponseEventHandler I = null;
	}
}
