/*
 * Combines two NSInt128 values by returning whatever NSInt128.QW yields for left and right, passed
 * in that order.
 */
using System.Security.Cryptography.X509Certificates;
using ZALRELIN.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128Or
    {
        internal static ZALRELIN.Serialization.NSInt128 Apply(ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right)
        {
            return ZALRELIN.Serialization.NSInt128.QW(left, right);
        }
    }
}
