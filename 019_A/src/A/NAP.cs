/*
 * Photo-shaped media item that adds a library PhotoOrientation VR and two doubles, PR and OR, to
 * LNP; JAP collects these.
 */
using ZALRELIN.Device;
namespace A {
    public interface NAP : LNP, IKQ, RJP, WRN, UXP, CXP, FXP {
        PhotoOrientation VR {
            get;
        }
        double PR {
            get;
        }
        double OR {
            get;
        }
    }
}
