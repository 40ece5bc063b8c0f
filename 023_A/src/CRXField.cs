/*
 * Holds one shared NSPropertyList, aliased CRX, in a static field until it is assigned.
 */
using CRX = ZALRELIN.Serialization.NSPropertyList;
namespace A
{
    internal sealed class CRXField
    {
        internal static CRX Value;
    }
}
