/*
 * Holds one shared Stream in a static field; it is null until assigned.
 */
using System.IO;

namespace A
{
    internal sealed class StreamField
    {
        internal static Stream Value;
    }
}
