using Melrono.MediaDevices.iPod;
using System;

namespace A {
    /// <summary>
    /// Returns the length of a PlaylistItem array as nuint; a null array throws.
    /// </summary>
    internal sealed class PSO {
        internal static nuint I(PlaylistItem[] I)
        {
            return (nuint)I.Length;
        }
    }
}
