/*
 * Direct cast to EventHandler; a non-null object of another type throws.
 */
using System;

namespace A {
    internal sealed class DVO {
        internal static EventHandler I(object I)
        {
            return (EventHandler)I;
        }
    }
}
