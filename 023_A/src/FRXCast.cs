/*
 * Casts an object to NSDictionary, aliased FRX; a mismatch throws InvalidCastException, and null
 * stays null.
 */
using FRX = ZALRELIN.Serialization.NSDictionary;
using System.Xml.Serialization;

namespace A
{
    internal sealed class FRXCast
    {
        internal static FRX From(object value)
        {
            return (FRX)value;
        }
    }
}
