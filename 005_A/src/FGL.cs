/*
 * Holds one internal static Stream reference, null until something assigns it.
 */
namespace A {



    static class FGL {

        internal static System.IO.Stream I;
    }
}
