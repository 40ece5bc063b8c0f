/*
 * Shared static FDO list; it is null until something assigns it.
 */
using System.Collections.Generic;


namespace A {
	internal sealed class QPO {
        internal static global::System.Collections.Generic.List<FDO> I;
	}
}
