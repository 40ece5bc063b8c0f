/*
 * Reports the length of a string-to-object KeyValuePair array as UIntPtr by way of uint.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class KeyValuePairArrayLength
    {
        internal static UIntPtr Get(System.Collections.Generic.KeyValuePair<string, object>[] items)
        {
            return (UIntPtr)(uint)(items.Length);
        }
    }
}
