/*
 * Returns a FileInfo array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class YOO {
        internal static nuint I(global::System.IO.FileInfo[] I)
        {
            return (nuint)I.Length;
        }
    }
}
