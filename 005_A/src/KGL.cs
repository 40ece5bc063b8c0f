namespace A {



    /// <summary>
    /// Holds one internal static string, which stays null until it is assigned.
    /// </summary>
    static class KGL {

        internal static string I;
    }
}
