using System;

namespace A {
    /// <summary>
    /// Returns the length of a GWO array as nuint; a null array throws.
    /// </summary>
    internal sealed class LSO {
        internal static nuint I(GWO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
