/*
 * Converts an NSInt128 to uint through NSInt128's explicit conversion operator.
 */
using System;
using ZALRELIN.Serialization;

namespace A
{
    internal sealed class Int128ToUInt32
    {
        internal static uint Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (uint)value;
        }
    }
}
