namespace A {



    /// <summary>
    /// Holds one internal static ENP field, starting as its default value.
    /// </summary>
    static class LGL {

        internal static ENP I;
    }
}
