namespace A {

    /// <summary>
    /// A photo folder of the album list; anything else throws InvalidCastException.
    /// </summary>
    static class LKL {

        internal static FAL I(object value) {
            return ((FAL)(value));
        }
    }
}
