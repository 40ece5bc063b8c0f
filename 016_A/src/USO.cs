/*
 * DateTime inequality by ticks alone; Kind is not compared.
 */
using System;

namespace A {
    internal sealed class USO {
        internal static bool I(DateTime I, DateTime Z)
        {
            return I != Z;
        }
    }
}
