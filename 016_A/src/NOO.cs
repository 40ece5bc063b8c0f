/*
 * Shared static Version reference; it is null until something assigns it.
 */
using System;


namespace A {
	internal sealed class NOO {
        internal static global::System.Version I;
	}
}
