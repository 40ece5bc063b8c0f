/*
 * Converts an NSInt128 to byte through NSInt128's explicit conversion operator.
 */
using System;
using ZALRELIN.Serialization;

namespace A
{
    internal sealed class Int128ToByte
    {
        internal static byte Convert(ZALRELIN.Serialization.NSInt128 value)
        {
            return (byte)value;
        }
    }
}
