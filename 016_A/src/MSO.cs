/*
 * Returns a JQO array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class MSO {
        internal static nuint I(JQO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
