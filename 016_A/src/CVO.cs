/*
 * Returns an ODO array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class CVO {
        internal static nuint I(ODO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
