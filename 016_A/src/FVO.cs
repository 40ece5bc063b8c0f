/*
 * Shared static YCV field, holding its default until something assigns it.
 */
namespace A {
	internal sealed class FVO {
        internal static YCV I;
	}
}
