/*
 * Soft cast to ZDO: a mismatched type yields null, not an exception.
 */
namespace A {
    internal sealed class POO {
        internal static ZDO I(object I)
        {
            return I as ZDO;
        }
    }
}
