/*
 * Declares a non-generic collection whose Z takes a QNP, a string and a long and returns a PIP;
 * VIP.BU exposes it.
 */
namespace A {
    public interface OIP : System.Collections.ICollection, SKQ, HIN, DRN, CIN, FIN {
        PIP Z(QNP I, string Z, long DL);
    }
}
