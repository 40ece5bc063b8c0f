/*
 * Returns a DriveInfo array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class SOO {
        internal static nuint I(global::System.IO.DriveInfo[] I)
        {
            return (nuint)I.Length;
        }
    }
}
