/*
 * Holds one shared IYN value in a static field; it keeps its default until assigned.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class IYNField
    {
        internal static IYN Value;
    }
}
