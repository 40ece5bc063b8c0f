/*
 * Returns the runtime type handle of the YCV type.
 */
using System;

namespace A {
    internal sealed class XVO {
        internal static RuntimeTypeHandle I()
        {
            return typeof(YCV).TypeHandle;
        }
    }
}
