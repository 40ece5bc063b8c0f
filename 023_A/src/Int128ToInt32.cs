/*
 * Converts an NSInt128 to int through the explicit conversion operator NSInt128 defines.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToInt32
    {
        internal static int Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (int)value;
        }
    }
}
