/*
 * Tries to view an object as IDeserializationCallback with "as"; it gives null when the object
 * does not implement it.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace A
{
    internal sealed class DeserializationCallbackSafeCast
    {
        internal static IDeserializationCallback From(object value)
        {
            return value as IDeserializationCallback;
        }
    }
}
