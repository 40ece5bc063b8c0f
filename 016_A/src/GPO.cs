/*
 * Soft cast to the NSArray alias ERX: mismatched types yield null.
 */
using ERX = ZALRELIN.Serialization.NSArray;
namespace A {
    internal sealed class GPO {
        internal static ERX I(object I)
        {
            return I as ERX;
        }
    }
}
