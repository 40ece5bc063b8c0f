/*
 * Returns an IPicture array's length as nuint; a null array throws.
 */
using System;

namespace A {
    internal sealed class HVO {
        internal static nuint I(Syromex.Multimedia.MetaTags.IPicture[] I)
        {
            return (nuint)I.Length;
        }
    }
}
