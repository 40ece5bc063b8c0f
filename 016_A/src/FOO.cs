/*
 * Returns an int array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class FOO {
        internal static nuint I(int[] I)
        {
            return (nuint)I.Length;
        }
    }
}
