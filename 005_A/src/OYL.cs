namespace A {



    /// <summary>
    /// Returns the ATL array's length widened to nuint; a null array throws NullReferenceException.
    /// </summary>
    static class OYL {

        internal static nuint I(ATL[] items) {

            return ((uint)(items.Length));
        }
    }
}
