/*
 * Allocates a zeroed ulong array; a negative length throws OverflowException.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class UInt64ArrayFactory
    {
        internal static ulong[] Create(int length)
        {
            return new ulong[length];
        }
    }
}
