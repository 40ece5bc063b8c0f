namespace A {

    /// <summary>
    /// The calendar account behind a value; null for anything that is not one.
    /// </summary>
    static class BYL {

        internal static XIP I(object value) {
            return (value as XIP);
        }
    }
}
