/*
 * Declares operations over HIN: the strings BQ and XL, the flags VS and SS, an XS event, and five
 * calls that return XJN. Each of those calls ends with a SyncCompletedHandler and an object.
 */
using System;
using ZALRELIN.Device;
namespace A {
    public interface VXP : HIN {
        string BQ {
            get;
        }
        string XL {
            get;
        }
        bool VS {
            get;
        }
        bool SS {
            get;
        }
        XJN OS(ZALRELIN.Device.SyncCompletedHandler I, object Z);
        XJN PS(ZALRELIN.Device.SyncCompletedHandler I, object Z);
        XJN WS(KDN I, LIP Z, ZALRELIN.Device.SyncCompletedHandler DL, object LL);
        XJN QS(WIP I, ZALRELIN.Device.SyncCompletedHandler Z, object DL);
        XJN BS(ZALRELIN.Device.SyncCompletedHandler I, object Z);
        event EventHandler XS;
    }
}
