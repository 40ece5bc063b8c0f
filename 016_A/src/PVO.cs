/*
 * Resets the caller's WCV variable in place to default(WCV).
 */
namespace A {
    internal sealed class PVO {
        internal static void I(ref WCV I)
        {
            I = default(WCV);
        }
    }
}
