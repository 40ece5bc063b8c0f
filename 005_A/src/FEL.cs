namespace A {

    /// <summary>
    /// The device file behind a value; null for anything that is not one.
    /// </summary>
    static class FEL {

        internal static UXP I(object value) {
            return (value as UXP);
        }
    }
}
