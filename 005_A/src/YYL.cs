namespace A {



    /// <summary>
    /// Returns the OHL.UTL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class YYL {

        internal static nuint I(OHL.UTL[] items) {

            return ((uint)(items.Length));
        }
    }
}
