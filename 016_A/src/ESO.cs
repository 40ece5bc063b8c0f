/*
 * Direct cast to RBO; a non-null object of another type throws.
 */
namespace A {
    internal sealed class ESO {
        internal static RBO I(object I)
        {
            return (RBO)I;
        }
    }
}
