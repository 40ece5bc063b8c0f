namespace A {



    /// <summary>
    /// Converts an object to OXP using as, giving null on mismatch or null input.
    /// </summary>
    static class REL {

        internal static OXP I(object value) {

            return (value as OXP);
        }
    }
}
