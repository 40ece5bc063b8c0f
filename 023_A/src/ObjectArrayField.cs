/*
 * Holds one shared object array in a static field; it is null until assigned.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class ObjectArrayField
    {
        internal static object[] Value;
    }
}
