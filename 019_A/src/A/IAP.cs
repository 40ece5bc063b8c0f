/*
 * Declares EL, which takes an AUX, a SyncCompletedHandler and an object and returns XJN, plus the
 * read-only flags GF and YF.
 */
using ZALRELIN.Device;
namespace A {
    public interface IAP {
        XJN EL(AUX I, SyncCompletedHandler Z, object DL);
        bool GF {
            get;
        }
        bool YF {
            get;
        }
    }
}
