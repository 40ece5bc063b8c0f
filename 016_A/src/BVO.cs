/*
 * Shared static byte array; it is null until something assigns it.
 */
namespace A {
	internal sealed class BVO {
        internal static byte[] I;
	}
}
