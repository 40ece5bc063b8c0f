namespace A {



    /// <summary>
    /// Returns the ATL.MTL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class SYL {

        internal static nuint I(ATL.MTL[] items) {

            return ((uint)(items.Length));
        }
    }
}
