/*
 * Holds one shared IFormatProvider in a static field; it is null until assigned.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class FormatProviderField
    {
        internal static IFormatProvider Value;
    }
}
