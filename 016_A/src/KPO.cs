/*
 * Shared static string-keyed dictionary; it is null until something assigns it.
 */
using System.Collections.Generic;


namespace A {
	internal sealed class KPO {
        internal static global::System.Collections.Generic.Dictionary<string, object> I;
	}
}
