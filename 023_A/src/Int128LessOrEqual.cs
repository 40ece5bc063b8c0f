/*
 * Returns the bool that the two-argument NSInt128.HL overload yields for left and right, in that
 * order.
 */
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128LessOrEqual
    {
        internal static bool Compare(ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right)
        {
            return ZALRELIN.Serialization.NSInt128.HL(left, right);
        }
    }
}
