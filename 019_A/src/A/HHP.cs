/*
 * Holds one byte array shared across the assembly; it has no initializer, so it stays null until
 * code assigns it.
 */
namespace A {
    sealed class HHP {
        internal static byte[] I;
    }
}
