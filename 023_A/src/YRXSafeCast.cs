/*
 * Tries to cast an object to NSReference, aliased YRX, with "as"; a mismatch or null gives null.
 */
using YRX = ZALRELIN.Serialization.NSReference;
using System.Xml.Serialization;

namespace A
{
    internal sealed class YRXSafeCast
    {
        internal static YRX From(object value)
        {
            return value as YRX;
        }
    }
}
