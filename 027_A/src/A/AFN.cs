using System;

namespace A
{
    /// <summary>Pointer inequality, as the marshalers and the message pump call it.</summary>
    internal static class AFN
    {
        internal static bool I(IntPtr a, IntPtr b) { return a != b; }
    }
}
