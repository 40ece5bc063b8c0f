namespace A {



    /// <summary>
    /// Converts an object to JIP using as, giving null instead of throwing on mismatch.
    /// </summary>
    static class PYL {

        internal static JIP I(object value) {

            return (value as JIP);
        }
    }
}
