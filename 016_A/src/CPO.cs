/*
 * Direct cast to DataRow; a non-null object of another type throws.
 */
namespace A {
    internal sealed class CPO {
        internal static global::System.Data.DataRow I(object I)
        {
            return (global::System.Data.DataRow)I;
        }
    }
}
