/*
 * Declares a read-write string VU, DateTime WJ and bool PU on top of HIN.
 */
using System;
namespace A {
    public interface MMP : HIN {
        string VU {
            get; set;
        }
        DateTime WJ {
            get; set;
        }
        bool PU {
            get; set;
        }
    }
}
