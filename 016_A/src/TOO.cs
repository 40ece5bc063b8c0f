/*
 * Version equality by components; two nulls count as equal.
 */
using System;

namespace A {
    internal sealed class TOO {
        internal static bool I(Version I, Version Z)
        {
            return I == Z;
        }
    }
}
