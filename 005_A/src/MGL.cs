namespace A {



    /// <summary>
    /// Holds one internal static EWM field, starting as its default value.
    /// </summary>
    static class MGL {

        internal static EWM I;
    }
}
