/*
 * Declares HZ, a QAP of LAP items, and a read-only int EN over XNP and the shared bases.
 */
namespace A {
    public interface UJP : DRN, XNP, CIN, HIN, FIN {
        QAP HZ {
            get;
        }
        int EN {
            get;
        }
    }
}
