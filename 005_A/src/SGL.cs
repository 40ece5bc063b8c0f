namespace A {



    /// <summary>
    /// Returns the PTL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class SGL {

        internal static nuint I(PTL[] items) {

            return ((uint)(items.Length));
        }
    }
}
