/*
 * Converts an NSInt128 to double through the explicit conversion operator that NSInt128 declares.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToDouble
    {
        internal static double Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (double)value;
        }
    }
}
