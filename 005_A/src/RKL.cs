namespace A {



    /// <summary>
    /// Casts an object to NZL explicitly; a mismatched type throws InvalidCastException.
    /// </summary>
    static class RKL {

        internal static NZL I(object value) {

            return ((NZL)(value));
        }
    }
}
