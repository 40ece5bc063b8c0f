namespace A {



    /// <summary>
    /// Returns the KHL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class QKL {

        internal static nuint I(KHL[] items) {

            return ((uint)(items.Length));
        }
    }
}
