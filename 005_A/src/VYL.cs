namespace A {



    /// <summary>
    /// Returns the RTL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class VYL {

        internal static nuint I(RTL[] items) {

            return ((uint)(items.Length));
        }
    }
}
