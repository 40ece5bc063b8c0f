/*
 * Soft cast to the ACV COM interface; objects that do not support it yield null.
 */
namespace A {
    internal sealed class PPO {
        internal static ACV I(object I)
        {
            return I as ACV;
        }
    }
}
