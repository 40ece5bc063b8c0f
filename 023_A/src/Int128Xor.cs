/*
 * Combines two NSInt128 values by returning whatever NSInt128.VW yields for left and right, passed
 * in that order.
 */
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128Xor
    {
        internal static ZALRELIN.Serialization.NSInt128 Apply(ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right)
        {
            return ZALRELIN.Serialization.NSInt128.VW(left, right);
        }
    }
}
