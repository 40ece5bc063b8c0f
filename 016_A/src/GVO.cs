/*
 * Shared static XJR field, holding its default until something assigns it.
 */
namespace A {
	internal sealed class GVO {
        internal static XJR I;
	}
}
