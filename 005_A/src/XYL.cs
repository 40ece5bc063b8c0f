namespace A {



    /// <summary>
    /// Returns the ATL.JTL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class XYL {

        internal static nuint I(ATL.JTL[] items) {

            return ((uint)(items.Length));
        }
    }
}
