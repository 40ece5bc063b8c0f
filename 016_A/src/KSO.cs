/*
 * Shared static Thread reference; it is null until something assigns it.
 */
namespace A {
	internal sealed class KSO {
        internal static global::System.Threading.Thread I;
	}
}
