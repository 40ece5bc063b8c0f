/*
 * Holds one shared StreamReader in a static field; it is null until assigned.
 */
using System.IO;
using System.Xml.Serialization;

namespace A
{
    internal sealed class StreamReaderField
    {
        internal static StreamReader Value;
    }
}
