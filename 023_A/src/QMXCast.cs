/*
 * Casts an object to QMX; a mismatched runtime type throws InvalidCastException.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class QMXCast
    {
        internal static QMX From(object value)
        {
            return (QMX)value;
        }
    }
}
