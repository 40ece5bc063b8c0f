using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// One conversation: send into it (YR), mark read (I), read flag (RJ), address (VQ), participants (JJ) and its
	/// messages (IG).
	/// </summary>
	public interface FAP : IKQ, XJP, WRN
	{
		DTP YR(string I, string Z, LTP DL, SyncCompletedHandler LL, out XJN WL);
		XJN I(SyncCompletedHandler I, object Z);
		bool RJ { get; }
		string VQ { get; }
		BTP[] JJ { get; }
		EAP IG { get; }
	}
}
