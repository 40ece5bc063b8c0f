/*
 * Returns an FDO array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class BPO {
        internal static nuint I(FDO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
