/*
 * Returns true only when left is strictly less than right under decimal comparison.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class DecimalLessThan
    {
        internal static bool Compare(decimal left, decimal right)
        {
            return left < right;
        }
    }
}
