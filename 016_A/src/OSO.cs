using Melrono.MediaDevices.iPod;
using System;

namespace A {
    /// <summary>
    /// Returns the length of a Playlist array as nuint; a null array throws.
    /// </summary>
    internal sealed class OSO {
        internal static nuint I(Playlist[] I)
        {
            return (nuint)I.Length;
        }
    }
}
