/*
 * Converts a float to decimal; NaN, infinity or magnitudes beyond decimal's range throw
 * OverflowException.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace A
{
    internal sealed class SingleToDecimal
    {
        internal static decimal Convert(float value)
        {
            return (decimal)value;
        }
    }
}
