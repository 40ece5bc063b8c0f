/*
 * Converts an NSInt128 to float through the explicit conversion operator NSInt128 defines.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToSingle
    {
        internal static float Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (float)value;
        }
    }
}
