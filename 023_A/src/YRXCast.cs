/*
 * Casts an object to NSReference, aliased YRX; a mismatch throws InvalidCastException, and null
 * stays null.
 */
using YRX = ZALRELIN.Serialization.NSReference;
using System.Xml.Serialization;

namespace A
{
    internal sealed class YRXCast
    {
        internal static YRX From(object value)
        {
            return (YRX)value;
        }
    }
}
