/*
 * Returns the RuntimeTypeHandle of the non-generic System.Collections.IEnumerable interface, taken
 * from typeof.
 */
using System;
using System.Collections;

namespace A
{
    internal sealed class EnumerableTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(IEnumerable).TypeHandle;
        }
    }
}
