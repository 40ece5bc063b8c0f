namespace A {



    /// <summary>
    /// Tests two strings for ordinal inequality with !=, so null and empty count as different.
    /// </summary>
    static class WYL {

        internal static bool I(string left, string right) {

            return (left != right);
        }
    }
}
