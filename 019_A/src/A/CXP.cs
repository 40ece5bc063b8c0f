using System.Drawing;
using System.IO;
using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// A file item on a device: names and path (AL, TL, HL, ZL), storage medium, item flags, a
	/// stream on its content, and the copy, thumbnail and import operations.
	/// </summary>
	public interface CXP
	{
		string AL { get; }
		string TL { get; }
		string HL { get; }
		string ZL { get; }
		QNP JL { get; }
		BNP GL { get; }
		Stream YL(AKN I, FileOptions Z);
		XJN EL(GDN I, SyncCompletedHandler Z, object DL);
		XJN KL(KDN I, SyncCompletedHandler Z, object DL);
		XJN FL(GDN I, Size Z, SyncCompletedHandler DL, object LL);
		XJN UL(KDN I, SyncCompletedHandler Z, object DL);
	}
}
