namespace A {



    /// <summary>
    /// Holds one internal static FIP field, starting as its default value.
    /// </summary>
    static class RYL {

        internal static FIP I;
    }
}
