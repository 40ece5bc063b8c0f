/*
 * Resets the caller's BCV variable in place to default(BCV).
 */
namespace A {
    internal sealed class SVO {
        internal static void I(ref BCV I)
        {
            I = default(BCV);
        }
    }
}
