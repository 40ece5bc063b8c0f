/*
 * Converts an NSInt128 to ushort through NSInt128's explicit conversion operator.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ToUInt16
    {
        internal static ushort Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (ushort)value;
        }
    }
}
