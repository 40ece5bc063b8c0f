/*
 * Direct cast to MBO; a non-null object of another type throws.
 */
namespace A {
    internal sealed class GSO {
        internal static MBO I(object I)
        {
            return (MBO)I;
        }
    }
}
