/*
 * Soft cast to DBNull: anything other than DBNull.Value yields null.
 */
using System;

namespace A {
    internal sealed class JPO {
        internal static global::System.DBNull I(object I)
        {
            return I as global::System.DBNull;
        }
    }
}
