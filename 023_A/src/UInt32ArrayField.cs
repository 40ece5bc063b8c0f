/*
 * Holds one shared uint array in a static field; it is null until assigned.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class UInt32ArrayField
    {
        internal static uint[] Value;
    }
}
