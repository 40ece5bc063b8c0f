/*
 * Flips the sign of a decimal; decimal's range is symmetric, so negation cannot overflow.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class DecimalNegation
    {
        internal static decimal Negate(decimal value)
        {
            return (decimal)(-value);
        }
    }
}
