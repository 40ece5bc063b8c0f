/*
 * Version inequality by components; two nulls count as equal.
 */
using System;

namespace A {
    internal sealed class IOO {
        internal static bool I(Version I, Version Z)
        {
            return I != Z;
        }
    }
}
