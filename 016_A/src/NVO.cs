/*
 * Returns the runtime type handle of the ACV COM interface.
 */
using System;

namespace A {
    internal sealed class NVO {
        internal static RuntimeTypeHandle I()
        {
            return typeof(ACV).TypeHandle;
        }
    }
}
