/*
 * Holds one shared MemoryStream in a static field; it is null until assigned.
 */
using System.IO;

namespace A
{
    internal sealed class MemoryStreamField
    {
        internal static MemoryStream Value;
    }
}
