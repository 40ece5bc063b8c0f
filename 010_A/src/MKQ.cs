#pragma warning disable 1591

namespace A
{
	using System;
	using System.Runtime.CompilerServices;

	[Flags]
	public enum MKQ
	{
		I = 0,
		Z = 1,
		DL = 2,
		LL = 4,
		WL = 8,
		QL = 16,
		// The names 005's and 007's lists test, on the values 010's items raise: added (QL),
		// deleted (Z), an edit committed (DL), changes accepted (WL).
		Created = QL,
		Insert = QL,
		XL = QL,
		Removed = Z,
		Delete = Z,
		Modified = DL,
		Update = DL,
		QO = DL,
		Move = DL,
		Rename = DL,
		Clean = WL,
	}

}

#pragma warning restore 1591
