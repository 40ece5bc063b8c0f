/*
 * Shared static MemoryStream reference; it is null until something assigns it.
 */
namespace A {
	internal sealed class DXO {
        internal static global::System.IO.MemoryStream I;
	}
}
