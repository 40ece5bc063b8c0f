/*
 * Converts an NSInt128 to bool through the explicit conversion operator that NSInt128 defines.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToBoolean
    {
        internal static bool Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (bool)value;
        }
    }
}
