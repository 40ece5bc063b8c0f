namespace A {



    /// <summary>
    /// Joins three strings in order, treating null as empty, so "a", null, "c" gives "ac".
    /// </summary>
    static class ZGL {

        internal static string I(string first, string second, string third) {

            return ((string)(first + second + third));
        }
    }
}
