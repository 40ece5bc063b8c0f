/*
 * Shared static AsyncCallback; it is null until something assigns it.
 */
using System;


namespace A {
	internal sealed class FSO {
        internal static AsyncCallback I;
	}
}
