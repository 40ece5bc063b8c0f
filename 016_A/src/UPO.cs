/*
 * Soft cast to IDisposable: objects that are not disposable yield null.
 */
using System;

namespace A {
    internal sealed class UPO {
        internal static global::System.IDisposable I(object I)
        {
            return I as global::System.IDisposable;
        }
    }
}
