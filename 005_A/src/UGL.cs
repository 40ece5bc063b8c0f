namespace A {



    /// <summary>
    /// Returns the string array's length as nuint, for example three for three items.
    /// </summary>
    static class UGL {

        internal static nuint I(string[] items) {

            return ((uint)(items.Length));
        }
    }
}
