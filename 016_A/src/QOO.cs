/*
 * Soft cast to the ECV COM interface; objects that do not support it yield null.
 */
namespace A {
    internal sealed class QOO {
        internal static ECV I(object I)
        {
            return I as ECV;
        }
    }
}
