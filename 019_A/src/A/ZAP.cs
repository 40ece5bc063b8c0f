using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// A device's message service: send a message (YR), kind (TW), count (UR), conversations (OG),
	/// outgoing messages (SG) and change notice (QM).
	/// </summary>
	public interface ZAP
	{
		DTP YR(string I, string Z, LTP DL, SyncCompletedHandler LL, out XJN WL);
		CAP TW { get; }
		int UR { get; }
		KAP OG { get; }
		EAP SG { get; }
		event GAP QM;
	}
}
