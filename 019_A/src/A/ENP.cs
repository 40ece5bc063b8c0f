using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// An installed application or package on a device: install or update from a local file (KL),
	/// its names, version, sizes, flags, properties and data folders (QU).
	/// </summary>
	public interface ENP : CXP, FXP, IKQ, WRN, XJP
	{
		XJN KL(KDN I, DIP Z, LIP DL, SyncCompletedHandler LL, object WL);
		string BQ { get; }
		string VQ { get; }
		byte[] OQ { get; }
		string PQ { get; }
		string XL { get; }
		int SQ { get; }
		long XQ { get; }
		long IL { get; }
		long NQ { get; }
		bool RQ { get; }
		UNP IQ { get; }
		IDictionary<string, string> MQ { get; }
		KNP QU { get; }
		event EventHandler AQ;
		event EventHandler TQ;
	}
}
