namespace A {



    /// <summary>
    /// Allocates a zero-filled byte array of the given length; a negative length throws
    /// OverflowException.
    /// </summary>
    static class ZEL {

        internal static byte[] I(int length) {

            return new byte[length];
        }
    }
}
