namespace A {



    /// <summary>
    /// Holds one internal static object reference, null until a value is stored.
    /// </summary>
    static class QYL {

        internal static object I;
    }
}
