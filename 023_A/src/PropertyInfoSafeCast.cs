/*
 * Tries to cast a reflection object to PropertyInfo with "as"; a mismatch or null gives null.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace A
{
    internal sealed class PropertyInfoSafeCast
    {
        internal static PropertyInfo From(object value)
        {
            return value as PropertyInfo;
        }
    }
}
