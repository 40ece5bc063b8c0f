/*
 * Tries to cast an object to NSArray, aliased ERX, with "as"; a mismatch or null gives null.
 */
using ERX = ZALRELIN.Serialization.NSArray;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ERXSafeCast
    {
        internal static ERX From(object value)
        {
            return value as ERX;
        }
    }
}
