namespace A {



    /// <summary>
    /// Returns the WZL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class XKL {

        internal static nuint I(WZL[] items) {

            return ((uint)(items.Length));
        }
    }
}
