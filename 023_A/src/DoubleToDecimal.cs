/*
 * Converts a double to decimal; NaN, infinity or out-of-range magnitudes throw OverflowException.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class DoubleToDecimal
    {
        internal static decimal Convert(double value)
        {
            return (decimal)value;
        }
    }
}
