/*
 * Returns an NQO array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class NSO {
        internal static nuint I(NQO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
