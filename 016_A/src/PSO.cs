using System;

namespace A {
    /// <summary>
    /// Returns the length of a BQO array as nuint; a null array throws.
    /// </summary>
    internal sealed class PSO {
        internal static nuint I(BQO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
