/*
 * Returns a DBO array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class ASO {
        internal static nuint I(DBO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
