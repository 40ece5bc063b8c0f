/*
 * Allocates an object array of nulls; a negative length throws OverflowException.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class ObjectArrayFactory
    {
        internal static object[] Create(int length)
        {
            return new object[length];
        }
    }
}
