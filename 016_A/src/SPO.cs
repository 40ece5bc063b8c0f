/*
 * Resets the caller's QCV variable in place to default(QCV).
 */
namespace A {
    internal sealed class SPO {
        internal static void I(ref QCV I)
        {
            I = default(QCV);
        }
    }
}
