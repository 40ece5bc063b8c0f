/*
 * Returns a long array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class UVO {
        internal static nuint I(long[] I)
        {
            return (nuint)I.Length;
        }
    }
}
