/*
 * Direct cast to the SBO delegate; any other delegate type throws.
 */
namespace A {
    internal sealed class ZSO {
        internal static SBO I(object I)
        {
            return (SBO)I;
        }
    }
}
