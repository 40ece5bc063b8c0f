using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// A device's call log service: the entries (TB), a load (HB), state changes (ZB) and options
	/// (TW).
	/// </summary>
	public interface YIP
	{
		KIP TB { get; }
		XJN HB(SyncCompletedHandler I);
		event UIP ZB;
		EIP TW { get; }
	}
}
