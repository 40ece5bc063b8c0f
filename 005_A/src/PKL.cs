namespace A {



    /// <summary>
    /// Casts an object to DTL explicitly, so a mismatched type throws InvalidCastException.
    /// </summary>
    static class PKL {

        internal static DTL I(object value) {

            return ((DTL)(value));
        }
    }
}
