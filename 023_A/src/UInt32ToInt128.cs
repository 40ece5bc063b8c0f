/*
 * Returns the NSInt128 that NSInt128.HL gives for the uint passed in.
 */
using System;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class UInt32ToInt128
    {
        internal static ZALRELIN.Serialization.NSInt128 Convert(uint value)
        {
            return ZALRELIN.Serialization.NSInt128.HL(value);
        }
    }
}
