namespace A {



    /// <summary>
    /// Holds one internal static MemoryStream reference, null until a stream is stored.
    /// </summary>
    static class YKL {

        internal static System.IO.MemoryStream I;
    }
}
