namespace A {



    /// <summary>
    /// Holds one internal static CRL field, starting as its default value.
    /// </summary>
    static class LYL {

        internal static CRL I;
    }
}
