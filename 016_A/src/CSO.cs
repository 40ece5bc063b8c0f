/*
 * Compares two DateTimes by ticks alone; Kind plays no part in equality.
 */
using System;

namespace A {
    internal sealed class CSO {
        internal static bool I(DateTime I, DateTime Z)
        {
            return I == Z;
        }
    }
}
