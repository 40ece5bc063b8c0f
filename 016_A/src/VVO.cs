/*
 * Compares two native-sized integers; IntPtr and nint are the same type.
 */
using System;

namespace A {
    internal sealed class VVO {
        internal static bool I(System.IntPtr I, nint Z)
        {
            return I == Z;
        }
    }
}
