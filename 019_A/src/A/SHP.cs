/*
 * Holds one ADN reference shared across the assembly; it is null until code assigns it.
 */
namespace A {
    sealed class SHP {
        internal static ADN I;
    }
}
