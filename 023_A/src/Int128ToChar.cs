/*
 * Converts an NSInt128 to char through the explicit conversion operator that NSInt128 defines.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToChar
    {
        internal static char Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (char)value;
        }
    }
}
