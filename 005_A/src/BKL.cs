namespace A {

    /// <summary>
    /// The photo behind a media item; null for anything that is not one.
    /// </summary>
    static class BKL {

        internal static NAP I(object value) {
            return (value as NAP);
        }
    }
}
