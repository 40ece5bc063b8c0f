using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// A device service that loads its items from the device, at once (I) or page by page with a
	/// progress handler (I with page size and VJP).
	/// </summary>
	public interface BJP
	{
		XJN I(SyncCompletedHandler I, object Z);
		XJN I(int I, VJP Z, SyncCompletedHandler DL, object LL);
	}
}
