namespace A {



    /// <summary>
    /// Converts an object to UUX using as, giving null on mismatch or null input.
    /// </summary>
    static class QGL {

        internal static UUX I(object value) {

            return (value as UUX);
        }
    }
}
