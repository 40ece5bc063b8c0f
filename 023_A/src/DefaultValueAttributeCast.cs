/*
 * Casts an object to System.ComponentModel.DefaultValueAttribute; a mismatch throws
 * InvalidCastException, and null stays null.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace A
{
    internal sealed class DefaultValueAttributeCast
    {
        internal static DefaultValueAttribute From(object value)
        {
            return (DefaultValueAttribute)value;
        }
    }
}
