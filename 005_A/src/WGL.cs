namespace A {



    /// <summary>
    /// Compares two strings by ordinal value with ==; two nulls count as equal, null and empty do
    /// not.
    /// </summary>
    static class WGL {

        internal static bool I(string left, string right) {

            return (left == right);
        }
    }
}
