namespace A {



    /// <summary>
    /// Holds one internal static Thread reference, null until a thread is stored.
    /// </summary>
    static class OEL {

        internal static System.Threading.Thread I;
    }
}
