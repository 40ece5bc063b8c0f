/*
 * Shared static XmlResolver; it is null until something assigns it.
 */
namespace A {
	internal sealed class MPO {
        internal static global::System.Xml.XmlResolver I;
	}
}
