/*
 * Tries to cast a reflection object to FieldInfo with "as"; a mismatch or null gives null.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace A
{
    internal sealed class FieldInfoSafeCast
    {
        internal static FieldInfo From(object value)
        {
            return value as FieldInfo;
        }
    }
}
