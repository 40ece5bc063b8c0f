/*
 * Returns a BDO array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class KVO {
        internal static nuint I(BDO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
