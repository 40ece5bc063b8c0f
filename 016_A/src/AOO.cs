/*
 * Returns a ZMP array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class AOO {
        internal static nuint I(ZMP[] I)
        {
            return (nuint)I.Length;
        }
    }
}
