namespace A {



    /// <summary>
    /// Holds one internal static XJN field, starting as its default value.
    /// </summary>
    static class VEL {

        internal static XJN I;
    }
}
