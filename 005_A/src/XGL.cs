namespace A {



    /// <summary>
    /// Allocates an HRL array of the given length; a negative length throws OverflowException.
    /// </summary>
    static class XGL {

        internal static HRL[] I(int length) {

            return new HRL[length];
        }
    }
}
