/*
 * Soft cast to CFV: a mismatched type yields null, not an exception.
 */
namespace A {
    internal sealed class EVO {
        internal static CFV I(object I)
        {
            return I as CFV;
        }
    }
}
