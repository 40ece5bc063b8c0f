/*
 * Casts an object to System.Globalization.NumberFormatInfo; a mismatch throws
 * InvalidCastException, and null stays null.
 */
using System.Globalization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class NumberFormatInfoCast
    {
        internal static NumberFormatInfo From(object value)
        {
            return (NumberFormatInfo)value;
        }
    }
}
