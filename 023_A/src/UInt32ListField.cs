/*
 * Holds one shared List of uint in a static field; it is null until assigned.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace A
{
    internal sealed class UInt32ListField
    {
        internal static List<uint> Value;
    }
}
