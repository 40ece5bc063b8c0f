/*
 * Direct cast to JQO; a non-null object of another type throws.
 */
namespace A {
    internal sealed class JSO {
        internal static JQO I(object I)
        {
            return (JQO)I;
        }
    }
}
