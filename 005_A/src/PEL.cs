namespace A {



    /// <summary>
    /// Holds one internal static AutoResetEvent reference, null until an event is stored.
    /// </summary>
    static class PEL {

        internal static System.Threading.AutoResetEvent I;
    }
}
