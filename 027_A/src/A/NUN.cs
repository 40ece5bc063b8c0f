using System;

namespace A
{
    /// <summary>A native handle as the 64-bit number the socket information packs ('l').</summary>
    internal static class NUN
    {
        internal static long I(IntPtr handle) { return handle.ToInt64(); }
    }
}
