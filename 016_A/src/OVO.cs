/*
 * Returns a byte array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class OVO {
        internal static nuint I(byte[] I)
        {
            return (nuint)I.Length;
        }
    }
}
