/*
 * Returns the runtime type handle of the ECV COM interface.
 */
using System;

namespace A {
    internal sealed class IVO {
        internal static RuntimeTypeHandle I()
        {
            return typeof(ECV).TypeHandle;
        }
    }
}
