/*
 * Tries to cast an object to NSDictionary, aliased FRX, with "as"; a mismatch or null gives null.
 */
using FRX = ZALRELIN.Serialization.NSDictionary;
using System.Xml.Serialization;

namespace A
{
    internal sealed class FRXSafeCast
    {
        internal static FRX From(object value)
        {
            return value as FRX;
        }
    }
}
