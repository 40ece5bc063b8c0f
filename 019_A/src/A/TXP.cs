/*
 * Six-value enum numbered 0 to 5; JXP.TVNorm uses it.
 */
namespace A {
    public enum TXP {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 3,
        WL = 4,
        QL = 5,
    }
}
