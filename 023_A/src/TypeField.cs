/*
 * Holds one shared System.Type in a static field; it is null until assigned.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class TypeField
    {
        internal static Type Value;
    }
}
