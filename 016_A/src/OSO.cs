using System;

namespace A {
    /// <summary>
    /// Returns the length of a DQO array as nuint; a null array throws.
    /// </summary>
    internal sealed class OSO {
        internal static nuint I(DQO[] I)
        {
            return (nuint)I.Length;
        }
    }
}
