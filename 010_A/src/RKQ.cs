#pragma warning disable 1591

namespace A
{
	using System;
	using System.Xml.Serialization;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Flags values; FKQ switch handles only single values, combined bits fall through to default.
	/// </summary>
	[Flags]
	public enum RKQ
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
