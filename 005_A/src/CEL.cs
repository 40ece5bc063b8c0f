namespace A {

    /// <summary>
    /// The media item behind a file; null for anything that is not one.
    /// </summary>
    static class CEL {

        internal static IXVONO I(object value) {
            return (value as IXVONO);
        }
    }
}
