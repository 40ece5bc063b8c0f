namespace A {



    /// <summary>
    /// Converts an object to EJP using as, giving null on mismatch or null input.
    /// </summary>
    static class VKL {

        internal static EJP I(object value) {

            return (value as EJP);
        }
    }
}
