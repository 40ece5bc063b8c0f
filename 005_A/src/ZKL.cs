namespace A {



    /// <summary>
    /// Casts an object to EZL explicitly; a mismatched type throws InvalidCastException.
    /// </summary>
    static class ZKL {

        internal static EZL I(object value) {

            return ((EZL)(value));
        }
    }
}
