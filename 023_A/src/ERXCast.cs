/*
 * Casts an object to NSArray, aliased ERX; a mismatch throws InvalidCastException, and null stays
 * null.
 */
using ERX = ZALRELIN.Serialization.NSArray;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ERXCast
    {
        internal static ERX From(object value)
        {
            return (ERX)value;
        }
    }
}
