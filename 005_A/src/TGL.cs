using ICSharpCode.SharpZipLib.Zip;
namespace A {



    /// <summary>
    /// Returns a SharpZipLib ZipEntry array's length as nuint; null input throws
    /// NullReferenceException.
    /// </summary>
    static class TGL {

        internal static nuint I(ZipEntry[] items) {

            return ((uint)(items.Length));
        }
    }
}
