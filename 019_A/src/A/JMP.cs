/*
 * Declares two read-write ints, SU and XU, alongside CIN, HIN and FIN.
 */
namespace A {
    public interface JMP : CIN, HIN, FIN {
        int SU {
            get; set;
        }
        int XU {
            get; set;
        }
    }
}
