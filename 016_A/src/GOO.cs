/*
 * Returns a DirectoryInfo array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class GOO {
        internal static nuint I(global::System.IO.DirectoryInfo[] I)
        {
            return (nuint)I.Length;
        }
    }
}
