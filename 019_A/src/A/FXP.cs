/*
 * Declares shared media metadata: a settable string DW, a library MediaType LW, a long WW, and two
 * read-only DateTimes QW and BW.
 */
using System;
using ZALRELIN.Device;
namespace A {
    public interface FXP {
        string DW {
            get; set;
        }
        MediaType LW {
            get;
        }
        long WW {
            get;
        }
        DateTime QW {
            get;
        }
        DateTime BW {
            get;
        }
    }
}
