/*
 * Returns what the one-argument NSInt128.GL overload yields for the value passed in.
 */
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128Negation
    {
        internal static ZALRELIN.Serialization.NSInt128 Negate(ZALRELIN.Serialization.NSInt128 value)
        {
            return ZALRELIN.Serialization.NSInt128.GL(value);
        }
    }
}
