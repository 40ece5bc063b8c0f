/*
 * Converts an NSInt128 to long through the explicit conversion operator NSInt128 defines.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToInt64
    {
        internal static long Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (long)value;
        }
    }
}
