namespace A {



    /// <summary>
    /// Returns the TRL array's length as nuint; a null array throws NullReferenceException.
    /// </summary>
    static class TEL {

        internal static nuint I(TRL[] items) {

            return ((uint)(items.Length));
        }
    }
}
