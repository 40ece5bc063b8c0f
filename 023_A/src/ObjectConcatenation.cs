/*
 * Joins two objects' ToString results with String.Concat, which treats null arguments as empty
 * strings.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ObjectConcatenation
    {
        internal static string Concat(object first, object second)
        {
            return String.Concat(first, second);
        }
    }
}
