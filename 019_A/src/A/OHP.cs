/*
 * Holds one object reference shared across the assembly; it is null until code assigns it.
 */
namespace A {
    sealed class OHP {
        internal static object I;
    }
}
