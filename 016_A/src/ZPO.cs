using System.Collections.Generic;

namespace A {
	/// <summary>
	/// Shared static list of query rows; it is null until something assigns it. Written from its
	/// callers in WWO's library (HLO), which start a row list from it before running a query.
	/// </summary>
	internal sealed class ZPO {
        internal static List<Dictionary<string, object>> I;
	}
}
