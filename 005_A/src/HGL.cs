namespace A {

    /// <summary>
    /// Joins two strings.
    /// </summary>
    static class HGL {

        internal static string I(string first, string second) {
            return ((string)(first + second));
        }
    }
}
