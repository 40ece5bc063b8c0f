/*
 * Returns what NSInt128.YL yields for the value and the count, passed in that order.
 */
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ShiftLeft
    {
        internal static ZALRELIN.Serialization.NSInt128 Shift(ZALRELIN.Serialization.NSInt128 value, int count)
        {
            return ZALRELIN.Serialization.NSInt128.YL(value, count);
        }
    }
}
