namespace A {



    /// <summary>
    /// Returns the PHL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class WEL {

        internal static nuint I(PHL[] items) {

            return ((uint)(items.Length));
        }
    }
}
