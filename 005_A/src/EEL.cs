namespace A {

    /// <summary>
    /// The file item behind a value; null for anything that is not one.
    /// </summary>
    static class EEL {

        internal static CXP I(object value) {
            return (value as CXP);
        }
    }
}
