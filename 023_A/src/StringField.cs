/*
 * Holds one shared string in a static field; it is null until assigned.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class StringField
    {
        internal static string Value;
    }
}
