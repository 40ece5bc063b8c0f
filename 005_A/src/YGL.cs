namespace A {



    /// <summary>
    /// Allocates a FileInfo array of the given length with every slot null.
    /// </summary>
    static class YGL {

        internal static System.IO.FileInfo[] I(int length) {

            return new System.IO.FileInfo[length];
        }
    }
}
