namespace A {



    /// <summary>
    /// Returns the OZL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class TKL {

        internal static nuint I(OZL[] items) {

            return ((uint)(items.Length));
        }
    }
}
