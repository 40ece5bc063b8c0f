namespace A {



    /// <summary>
    /// Returns the OHL.QHL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class ZYL {

        internal static nuint I(OHL.QHL[] items) {

            return ((uint)(items.Length));
        }
    }
}
