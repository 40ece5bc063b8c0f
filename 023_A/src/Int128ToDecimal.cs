/*
 * Converts an NSInt128 to decimal through the explicit conversion operator that NSInt128 declares.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToDecimal
    {
        internal static decimal Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (decimal)value;
        }
    }
}
