/*
 * Converts an NSInt128 to short through the explicit conversion operator NSInt128 defines.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToInt16
    {
        internal static short Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (short)value;
        }
    }
}
