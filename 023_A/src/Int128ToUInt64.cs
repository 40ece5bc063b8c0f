/*
 * Converts an NSInt128 to ulong through the explicit conversion operator NSInt128 defines.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToUInt64
    {
        internal static ulong Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (ulong)value;
        }
    }
}
