namespace A {



    /// <summary>
    /// Returns the OHL.LHL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class TYL {

        internal static nuint I(OHL.LHL[] items) {

            return ((uint)(items.Length));
        }
    }
}
