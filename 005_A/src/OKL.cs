namespace A {

    /// <summary>
    /// A playlist entry; anything else throws InvalidCastException.
    /// </summary>
    static class OKL {

        internal static LTL I(object value) {
            return ((LTL)(value));
        }
    }
}
