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
	}

}

#pragma warning restore 1591
