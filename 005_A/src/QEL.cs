namespace A {



    /// <summary>
    /// Casts an object to HRL's sibling HJL explicitly; a mismatched type throws
    /// InvalidCastException.
    /// </summary>
    static class QEL {

        internal static HJL I(object value) {

            return ((HJL)(value));
        }
    }
}
