/*
 * Returns the NSInt128 that NSInt128.HL gives for the byte passed in.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ByteToInt128
    {
        internal static ZALRELIN.Serialization.NSInt128 Convert(byte value)
        {
            return ZALRELIN.Serialization.NSInt128.HL(value);
        }
    }
}
