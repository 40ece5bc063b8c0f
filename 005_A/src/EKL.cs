/*
 * Holds one internal static byte array reference, null until assigned.
 */
namespace A {



    static class EKL {

        internal static byte[] I;
    }
}
