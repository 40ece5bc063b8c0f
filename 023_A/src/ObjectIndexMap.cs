/*
 * Holds one shared dictionary from objects to uint indices; keys match through Equals and
 * GetHashCode.
 */
using System.Collections.Generic;

namespace A
{
    internal sealed class ObjectIndexMap
    {
        internal static Dictionary<object, uint> Value;
    }
}
