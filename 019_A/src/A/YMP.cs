using System;
using System.Drawing;

namespace A
{
	/// <summary>
	/// A connected device and its services: connection (VW), device information (AW), folders
	/// (LW), features (PL), applications (NL), notes (WW), storage (QW), file system (JW), media
	/// (BW), messages (TL), photos (HL), music (ZL), call log sync (GL), application service
	/// (JL), tools (YL), call log (KL), settings (EL); whether it is connected (LL), a screen
	/// image (QL). IMobileDevice lists the same services under readable names.
	/// </summary>
	public interface YMP : IDisposable
	{
		RUQ VW { get; }
		OXP AW { get; }
		VXP LW { get; }
		KMP PL { get; }
		AAP NL { get; }
		NTP WW { get; }
		MTP QW { get; }
		TMP JW { get; }
		WRP BW { get; }
		ZAP TL { get; }
		XAP HL { get; }
		BAP ZL { get; }
		UJP GL { get; }
		ZNP JL { get; }
		SNP YL { get; }
		YIP KL { get; }
		SIP EL { get; }
		bool LL { get; }
		Bitmap QL();
	}
}
