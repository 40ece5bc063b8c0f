/*
 * Returns what the two-argument NSInt128.GL overload yields for the value and the count.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128ShiftRight
    {
        internal static ZALRELIN.Serialization.NSInt128 Shift(ZALRELIN.Serialization.NSInt128 value, int count)
        {
            return ZALRELIN.Serialization.NSInt128.GL(value, count);
        }
    }
}
