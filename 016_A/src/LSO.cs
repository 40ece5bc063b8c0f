using PELVEVIK;
using System;

namespace A {
    /// <summary>
    /// Returns the length of a iPodTrack array as nuint; a null array throws.
    /// </summary>
    internal sealed class LSO {
        internal static nuint I(iPodTrack[] I)
        {
            return (nuint)I.Length;
        }
    }
}
