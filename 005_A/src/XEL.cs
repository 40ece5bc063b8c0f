namespace A {



    /// <summary>
    /// Casts an object to YMN explicitly; a mismatched type throws InvalidCastException.
    /// </summary>
    static class XEL {

        internal static YMN I(object value) {

            return ((YMN)(value));
        }
    }
}
