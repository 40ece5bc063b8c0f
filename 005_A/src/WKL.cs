namespace A {



    /// <summary>
    /// Returns the FHL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class WKL {

        internal static nuint I(FHL[] items) {

            return ((uint)(items.Length));
        }
    }
}
