/*
 * Casts an object to NSPropertyList, aliased here as CRX; a mismatch throws InvalidCastException.
 */
using CRX = ZALRELIN.Serialization.NSPropertyList;
using System.Xml.Serialization;

namespace A
{
    internal sealed class CRXCast
    {
        internal static CRX From(object value)
        {
            return (CRX)value;
        }
    }
}
