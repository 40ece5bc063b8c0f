/*
 * Direct cast to DBO; a non-null object of another type throws.
 */
namespace A {
    internal sealed class TSO {
        internal static DBO I(object I)
        {
            return (DBO)I;
        }
    }
}
