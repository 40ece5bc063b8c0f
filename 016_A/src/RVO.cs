/*
 * Returns a string array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class RVO {
        internal static nuint I(string[] I)
        {
            return (nuint)I.Length;
        }
    }
}
