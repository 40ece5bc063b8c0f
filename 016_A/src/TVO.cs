/*
 * Shared static Bitmap reference; it is null until something assigns it.
 */
namespace A {
	internal sealed class TVO {
        internal static global::System.Drawing.Bitmap I;
	}
}
