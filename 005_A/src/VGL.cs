namespace A {



    /// <summary>
    /// Returns the OTL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class VGL {

        internal static nuint I(OTL[] items) {

            return ((uint)(items.Length));
        }
    }
}
