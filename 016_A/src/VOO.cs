/*
 * Direct cast to the NSDictionary alias FRX; other types throw.
 */
using FRX = ZALRELIN.Serialization.NSDictionary;
namespace A {
    internal sealed class VOO {
        internal static FRX I(object I)
        {
            return (FRX)I;
        }
    }
}
