/*
 * Returns a YDO array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class UOO {
        internal static nuint I(YDO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
