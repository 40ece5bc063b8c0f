/*
 * Compares two NSInt128 values by returning whatever NSInt128.ZL yields for the pair, passed left
 * first; the NSInt128 alias at the top refers to the same type written out in full.
 */
using A;
using ZALRELIN.Serialization;
using System.Xml.Serialization;
using NSInt128 = ZALRELIN.Serialization.NSInt128;

namespace A
{
    internal sealed class Int128Equality
    {
        internal static bool AreEqual(ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right)
        {
            return ZALRELIN.Serialization.NSInt128.ZL(left, right);
        }
    }
}
